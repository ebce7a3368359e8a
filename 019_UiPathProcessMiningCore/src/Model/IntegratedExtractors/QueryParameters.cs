/*
 * Immutable records describing an extraction request: table maps, a date window, source flags,
 * optional scheduling and incremental settings, plus per-field details.
 */
using System;
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

/// <summary>
/// Callers omitting trailing arguments get an unscheduled, non-incremental extraction with an empty
/// connector key.
/// </summary>
public record ExtractionParametersDto(
    IDictionary<string, ExtractionTable> RequiredTables,
    IDictionary<string, ExtractionTable> AdditionalTables,
    DateTime ExtractedDataStartDate,
    DateTime? ExtractedDataEndDate,
    IDictionary<string, bool> SourceSettings,
    bool Scheduled = false,
    string ScheduledCron = null,
    DateTime? ScheduleStartDate = null,
    bool IsIncremental = false,
    string ConnectorKey = "");

/// <summary>
/// Only Name is required; both flags default to false.
/// </summary>
public record ExtractionField(
    string Name,
    string DestinationName = null,
    string DataType = null,
    string Filter = null,
    string SettingName = null,
    string Format = null,
    bool GlobalDateFilter = false,
    bool IsOptional = false);

/// <summary>
/// PrimaryKeys is a set, so duplicate key names collapse.
/// </summary>
public record ExtractionIncrementalConfiguration(
    IncrementalSupportType IncrementalSupport,
    string IncrementalColumn,
    ISet<string> PrimaryKeys);
