/*
 * Records that map a process's named fields and tables for a chosen miner, grouped into case data,
 * variation deviations, high-level events and inefficiencies. ProcessDefinition exposes the case
 * identifier and the edge fields and table from its transitions definition, so callers can read
 * the process graph without opening the nested records.
 */
using System;
using UiPath.ProcessMining.Core.Model;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Apps
{
    public record ProcessDefinition(
        ProcessId Id,
        string Display,
        MinerType Miner,
        // case data
        ProcessCasesDefinition Cases,
        ProcessEventLogDefinition EventLog,
        ProcessTransitionsDefinition Transitions,
        // variation deviations
        ProcessVariationDeviationsDefinition VariationDeviations,
        ProcessEventLogModelOnlyDefinition EventLogModelOnly,
        ProcessTransitionsModelOnlyDefinition TransitionsModelOnly,
        // high level events
        HighLevelEventsDefinition HighLevelEvents,
        HighLevelEventCasesDefinition HighLevelEventCases,
        // inefficiencies
        InefficienciesDefinition Inefficiencies,
        // case-inefficiencies
        InefficiencyCasesDefinition InefficiencyCases
    ) : IProcessDefinition
    {
        /// <summary>
        /// Has no null guard: a null Cases fails with a NullReferenceException, not a model
        /// exception.
        /// </summary>
        public ColumnField CaseIdentifier => Cases.CaseId;
        /// <summary>
        /// Each read checks again; a null Transitions or null FromNodeId throws the field-not-found
        /// exception instead of returning null.
        /// </summary>
        public IField EdgeFrom => Transitions?.FromNodeId ?? throw new ProcessAppModelFieldNotFoundException(new FieldId("FromNodeId"));
        public IField EdgeTo => Transitions?.ToNodeId ?? throw new ProcessAppModelFieldNotFoundException(new FieldId("ToNodeId"));
        /// <summary>
        /// Same rule as the edge fields, but reported as a missing table.
        /// </summary>
        public Table EdgeTable => Transitions?.TransitionsTable ?? throw new ProcessAppModelTableNotFoundException("TransitionsTable");
    }

    public record ProcessVariationDeviationsDefinition(
        IField DeviationId,
        IField VariationId,
        IField Deviation,
        IField DeviationType,
        IField DeviationMetadata,
        IField Accepted
    )
    {
        /// <summary>
        /// Taken from DeviationId's table, and null when DeviationId is null.
        /// </summary>
        public Table Table => DeviationId?.Table;
    }
    public record InefficienciesDefinition(
        IField InefficiencyId,
        IField Type,
        IField Inefficiency,
        IField ParentNodeId
    );
    public record InefficiencyCasesDefinition(
        IField InefficiencyId,
        IField CaseId
    );
}
