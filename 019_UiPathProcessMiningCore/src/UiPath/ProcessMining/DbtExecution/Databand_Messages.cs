/*
 * Defines the Protobuf enums for dbt execution log levels and build statuses. The OriginalName
 * attribute records each member's name from the proto schema, and Google.Protobuf uses that name
 * for text and JSON formatting.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace UiPath.ProcessMining.DbtExecution {
  #region Enums
  public enum LOG_LEVEL {
    [pbr::OriginalName("LOG_LEVEL_UNKNOWN")] Unknown = 0,
    [pbr::OriginalName("LOG_LEVEL_DEBUG")] Debug = 1,
    [pbr::OriginalName("LOG_LEVEL_INFO")] Info = 2,
    [pbr::OriginalName("LOG_LEVEL_WARN")] Warn = 3,
    [pbr::OriginalName("LOG_LEVEL_ERROR")] Error = 4,
    [pbr::OriginalName("LOG_LEVEL_SYSTEM_ERROR")] SystemError = 5,
  }

  /// <summary>
  /// These numbers are wire values, so renumbering would change how stored or sent messages decode.
  /// No member has the value 6, and Unknown = 0 is what an unset proto3 field reads as.
  /// </summary>
  public enum BUILD_STATUS {
    [pbr::OriginalName("BUILD_STATUS_UNKNOWN")] Unknown = 0,
    [pbr::OriginalName("BUILD_STATUS_ERROR")] Error = 1,
    [pbr::OriginalName("BUILD_STATUS_RUNNING")] Running = 2,
    [pbr::OriginalName("BUILD_STATUS_DONE")] Done = 3,
    [pbr::OriginalName("BUILD_STATUS_CANCELLED")] Cancelled = 4,
    [pbr::OriginalName("BUILD_STATUS_CONFLICT")] Conflict = 5,
    [pbr::OriginalName("BUILD_STATUS_TIMED_OUT")] TimedOut = 7,
    [pbr::OriginalName("BUILD_STATUS_STARTING")] Starting = 8,
    [pbr::OriginalName("BUILD_STATUS_SYSTEM_ERROR")] SystemError = 9,
    [pbr::OriginalName("BUILD_STATUS_DONE_WITH_WARNINGS")] DoneWithWarnings = 10,
  }

  #endregion

}
