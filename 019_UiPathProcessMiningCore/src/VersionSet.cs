/*
 * Defines the ingestion version set, made of a main semantic version plus extra versions, along
 * with its current, initial and minimum supported values, and a catalogue of named versions from
 * 1.0 to 9.0. During JSON reading, the subtype attributes pick the legacy shape or this record
 * according to which properties the payload contains.
 */
using System;
using System.Collections.Generic;
using JsonSubTypes;
using Newtonsoft.Json;
using Semver;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core;

/// <summary>
/// JsonSubtypes reads the payload as LegacyIngestionVersion when it has a property named
/// "SemVersion". Any other payload falls back to IngestionVersionSet itself.
/// </summary>
[JsonConverter(typeof(JsonSubtypes))]
[JsonSubtypes.KnownSubTypeWithProperty(typeof(LegacyIngestionVersion), nameof(SemVersion))]
[JsonSubtypes.FallBackSubType(typeof(IngestionVersionSet))]
public record IngestionVersionSet(SemVersion Main, IEnumerable<SemVersion> Extra)
    : VersionSetBase(Main, Extra)
{
    /// <summary>
    /// This is 8.10, one step below the current main version 9.0.
    /// </summary>
    public static SemVersion LatestOptimizedVersion => IngestionVersions.V8x10;

    /// <summary>
    /// Each read builds a new set from CurrentMainVersion and CurrentExtraVersions, which is 9.0
    /// with no extras at present.
    /// </summary>
    public static IngestionVersionSet CurrentVersion => new(CurrentMainVersion, CurrentExtraVersions);

    /// <summary>
    /// 1.0 matches both the main version of InitialVersion and the oldest entry in
    /// IngestionVersions.
    /// </summary>
    public static SemVersion MinimumSupportedVersion => new(1, 0);

    /// <summary>
    /// The starting set is 1.0 with an empty list of extra versions.
    /// </summary>
    public static IngestionVersionSet InitialVersion => new(new(1, 0), Array.Empty<SemVersion>());

    /// <summary>
    /// Changing this constant also changes CurrentVersion, because that property reads it.
    /// </summary>
    public static SemVersion CurrentMainVersion => IngestionVersions.V9x0;

    /// <summary>
    /// An empty array means the current set carries no extra versions.
    /// </summary>
    private static SemVersion[] CurrentExtraVersions => Array.Empty<SemVersion>();
}

/// <summary>
/// Fields run from newest to oldest. Each name encodes major and minor, so V8x10 is 8.10 and V6x16
/// is 6.16.
/// </summary>
public static class IngestionVersions
{
    public static readonly SemVersion V9x0 = new(9, 0);
    public static readonly SemVersion V8x10 = new(8, 10);
    public static readonly SemVersion V8x9 = new(8, 9);
    public static readonly SemVersion V8x8 = new(8, 8);
    public static readonly SemVersion V8x7 = new(8, 7);
    public static readonly SemVersion V8x6 = new(8, 6);
    public static readonly SemVersion V8x5 = new(8, 5);
    public static readonly SemVersion V8x4 = new(8, 4);
    public static readonly SemVersion V8x3 = new(8, 3);
    public static readonly SemVersion V8x2 = new(8, 2);
    public static readonly SemVersion V8x1 = new(8, 1);
    public static readonly SemVersion V8x0 = new(8, 0);
    public static readonly SemVersion V7x1 = new(7, 1);
    public static readonly SemVersion V7x0 = new(7, 0);
    public static readonly SemVersion V6x16 = new(6, 16);
    public static readonly SemVersion V6x15 = new(6, 15);
    public static readonly SemVersion V6x14 = new(6, 14);
    public static readonly SemVersion V6x13 = new(6, 13);
    public static readonly SemVersion V6x12 = new(6, 12);
    public static readonly SemVersion V6x11 = new(6, 11);
    public static readonly SemVersion V6x10 = new(6, 10);
    public static readonly SemVersion V6x9 = new(6, 9);
    public static readonly SemVersion V6x8 = new(6, 8);
    public static readonly SemVersion V6x7 = new(6, 7);
    public static readonly SemVersion V6x6 = new(6, 6);
    public static readonly SemVersion V6x5 = new(6, 5);
    public static readonly SemVersion V6x4 = new(6, 4);
    public static readonly SemVersion V6x3 = new(6, 3);
    public static readonly SemVersion V6x2 = new(6, 2);
    public static readonly SemVersion V6x1 = new(6, 1);
    public static readonly SemVersion V6x0 = new(6, 0);
    public static readonly SemVersion V5x2 = new(5, 2);
    public static readonly SemVersion V5x1 = new(5, 1);
    public static readonly SemVersion V5x0 = new(5, 0);
    public static readonly SemVersion V4x3 = new(4, 3);
    public static readonly SemVersion V4x2 = new(4, 2);
    public static readonly SemVersion V4x1 = new(4, 1);
    public static readonly SemVersion V4x0 = new(4, 0);
    public static readonly SemVersion V3x0 = new(3, 0);
    public static readonly SemVersion V2x2 = new(2, 2);
    public static readonly SemVersion V2x1 = new(2, 1);
    public static readonly SemVersion V2x0 = new(2, 0);
    public static readonly SemVersion V1x1 = new(1, 1);
    /// <summary>
    /// This is the oldest listed version, equal to MinimumSupportedVersion.
    /// </summary>
    public static readonly SemVersion V1x0 = new(1, 0);
}
