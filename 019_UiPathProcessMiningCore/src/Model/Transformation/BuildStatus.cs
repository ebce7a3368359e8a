/*
 * States a build can report, serialized by member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Transformation;

[JsonConverter(typeof(StringEnumConverter))]
public enum BuildStatus
{
    Unknown,
    Error,
    Running,
    Done,
    Cancelled,
    Conflict,
    /// <summary>
    /// The explicit 7 leaves 6 unassigned, so SystemError is 8 and DoneWithWarnings is 9.
    /// </summary>
    TimedOut = 7,
    SystemError,
    DoneWithWarnings
}
