/*
 * Bundles twenty-two column references that together describe one transitions table, holding them
 * as a single immutable value that can be passed around, compared and taken apart. The constructor
 * fills every private field. Each public property reads its field and lets an object initializer
 * or with-expression replace it, and Deconstruct hands all of them back in the constructor's
 * order. The owning table is not stored; it is read from the transition id column each time it is
 * asked for. Because this is a record, equality and the synthesized copy used by with-expressions
 * both work over these private fields.
 */
using System.Diagnostics;

namespace UiPath.ProcessMining.Core.Apps
{
    /// <summary>
    /// As a record, two instances compare equal only when every one of the twenty-two backing
    /// fields compares equal, so equality here depends on how ColumnField itself defines equality.
    /// </summary>
    public record ProcessTransitionsDefinition : IDefinitionWithTransitionIndexes
    {
        /// <summary>
        /// Each backing field is hidden from the debugger's variable view, so a watched instance
        /// shows each column once under its public property rather than twice under both a property
        /// name and a field name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _transitionId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _caseId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _fromNodeId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _toNodeId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _fromMinedEventId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _toMinedEventId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _throughputTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _fromStartTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _toEndTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _fromCaseSequenceIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _toCaseSequenceIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _waitingTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _fromLeftIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _fromRightIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _toLeftIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _toRightIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _nextTransitionStartTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _modelOnly;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _edgeId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _transitionConformance;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _transitionFromCaseSequenceIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly ColumnField _transitionToCaseSequenceIndex;

        /// <summary>
        /// Assigns each argument to its field in declaration order with no checks, so null or
        /// default columns are kept as given. The parameter order must match Deconstruct's, because
        /// positional deconstruction maps values by position. Adding a column means changing the
        /// field, this constructor, its property and Deconstruct together.
        /// </summary>
        public ProcessTransitionsDefinition(ColumnField TransitionId, ColumnField CaseId, ColumnField FromNodeId, ColumnField ToNodeId, ColumnField FromMinedEventId, ColumnField ToMinedEventId, ColumnField ThroughputTime, ColumnField FromStartTime, ColumnField ToEndTime, ColumnField FromCaseSequenceIndex, ColumnField ToCaseSequenceIndex, ColumnField WaitingTime, ColumnField FromLeftIndex, ColumnField FromRightIndex, ColumnField ToLeftIndex, ColumnField ToRightIndex, ColumnField NextTransitionStartTime, ColumnField ModelOnly, ColumnField EdgeId, ColumnField TransitionConformance, ColumnField TransitionFromCaseSequenceIndex, ColumnField TransitionToCaseSequenceIndex)
        {
            _transitionId = TransitionId;
            _caseId = CaseId;
            _fromNodeId = FromNodeId;
            _toNodeId = ToNodeId;
            _fromMinedEventId = FromMinedEventId;
            _toMinedEventId = ToMinedEventId;
            _throughputTime = ThroughputTime;
            _fromStartTime = FromStartTime;
            _toEndTime = ToEndTime;
            _fromCaseSequenceIndex = FromCaseSequenceIndex;
            _toCaseSequenceIndex = ToCaseSequenceIndex;
            _waitingTime = WaitingTime;
            _fromLeftIndex = FromLeftIndex;
            _fromRightIndex = FromRightIndex;
            _toLeftIndex = ToLeftIndex;
            _toRightIndex = ToRightIndex;
            _nextTransitionStartTime = NextTransitionStartTime;
            _modelOnly = ModelOnly;
            _edgeId = EdgeId;
            _transitionConformance = TransitionConformance;
            _transitionFromCaseSequenceIndex = TransitionFromCaseSequenceIndex;
            _transitionToCaseSequenceIndex = TransitionToCaseSequenceIndex;
        }

        /// <summary>
        /// Every property below follows the same pattern: the getter returns the readonly backing
        /// field, and the init accessor may overwrite it only during construction, in an object
        /// initializer or in a with-expression.
        /// </summary>
        public ColumnField TransitionId
        {
            get => _transitionId;
            // In a with-expression such as def with { TransitionId = other }, the record is first
            // copied field by field and then this accessor runs, so only _transitionId differs
            // from the source instance.
            init => _transitionId = value;
        }

        public ColumnField CaseId
        {
            get => _caseId;
            init => _caseId = value;
        }

        public ColumnField FromNodeId
        {
            get => _fromNodeId;
            init => _fromNodeId = value;
        }

        public ColumnField ToNodeId
        {
            get => _toNodeId;
            init => _toNodeId = value;
        }

        public ColumnField FromMinedEventId
        {
            get => _fromMinedEventId;
            init => _fromMinedEventId = value;
        }

        public ColumnField ToMinedEventId
        {
            get => _toMinedEventId;
            init => _toMinedEventId = value;
        }

        public ColumnField ThroughputTime
        {
            get => _throughputTime;
            init => _throughputTime = value;
        }

        public ColumnField FromStartTime
        {
            get => _fromStartTime;
            init => _fromStartTime = value;
        }

        public ColumnField ToEndTime
        {
            get => _toEndTime;
            init => _toEndTime = value;
        }

        public ColumnField FromCaseSequenceIndex
        {
            get => _fromCaseSequenceIndex;
            init => _fromCaseSequenceIndex = value;
        }

        public ColumnField ToCaseSequenceIndex
        {
            get => _toCaseSequenceIndex;
            init => _toCaseSequenceIndex = value;
        }

        public ColumnField WaitingTime
        {
            get => _waitingTime;
            init => _waitingTime = value;
        }

        public ColumnField FromLeftIndex
        {
            get => _fromLeftIndex;
            init => _fromLeftIndex = value;
        }

        public ColumnField FromRightIndex
        {
            get => _fromRightIndex;
            init => _fromRightIndex = value;
        }

        public ColumnField ToLeftIndex
        {
            get => _toLeftIndex;
            init => _toLeftIndex = value;
        }

        public ColumnField ToRightIndex
        {
            get => _toRightIndex;
            init => _toRightIndex = value;
        }

        public ColumnField NextTransitionStartTime
        {
            get => _nextTransitionStartTime;
            init => _nextTransitionStartTime = value;
        }

        public ColumnField ModelOnly
        {
            get => _modelOnly;
            init => _modelOnly = value;
        }

        public ColumnField EdgeId
        {
            get => _edgeId;
            init => _edgeId = value;
        }

        public ColumnField TransitionConformance
        {
            get => _transitionConformance;
            init => _transitionConformance = value;
        }

        public ColumnField TransitionFromCaseSequenceIndex
        {
            get => _transitionFromCaseSequenceIndex;
            init => _transitionFromCaseSequenceIndex = value;
        }

        public ColumnField TransitionToCaseSequenceIndex
        {
            get => _transitionToCaseSequenceIndex;
            init => _transitionToCaseSequenceIndex = value;
        }

        /// <summary>
        /// Computed on every read rather than stored, so replacing TransitionId through a
        /// with-expression also changes the table reported here. Nothing checks that the other
        /// columns belong to this same table.
        /// </summary>
        public Table TransitionsTable => TransitionId.Table;

        /// <summary>
        /// Returns all twenty-two columns in the constructor's parameter order, so code can write
        /// var (transitionId, caseId, ...) = definition and get the columns back by position. Since
        /// every parameter has the same type, reordering here or in the constructor without the
        /// other would silently swap columns instead of failing to compile.
        /// </summary>
        public void Deconstruct(out ColumnField TransitionId, out ColumnField CaseId, out ColumnField FromNodeId, out ColumnField ToNodeId, out ColumnField FromMinedEventId, out ColumnField ToMinedEventId, out ColumnField ThroughputTime, out ColumnField FromStartTime, out ColumnField ToEndTime, out ColumnField FromCaseSequenceIndex, out ColumnField ToCaseSequenceIndex, out ColumnField WaitingTime, out ColumnField FromLeftIndex, out ColumnField FromRightIndex, out ColumnField ToLeftIndex, out ColumnField ToRightIndex, out ColumnField NextTransitionStartTime, out ColumnField ModelOnly, out ColumnField EdgeId, out ColumnField TransitionConformance, out ColumnField TransitionFromCaseSequenceIndex, out ColumnField TransitionToCaseSequenceIndex)
        {
            // Reads the backing fields directly; this gives the same values as the properties,
            // whose getters only return these fields.
            TransitionId = _transitionId;
            CaseId = _caseId;
            FromNodeId = _fromNodeId;
            ToNodeId = _toNodeId;
            FromMinedEventId = _fromMinedEventId;
            ToMinedEventId = _toMinedEventId;
            ThroughputTime = _throughputTime;
            FromStartTime = _fromStartTime;
            ToEndTime = _toEndTime;
            FromCaseSequenceIndex = _fromCaseSequenceIndex;
            ToCaseSequenceIndex = _toCaseSequenceIndex;
            WaitingTime = _waitingTime;
            FromLeftIndex = _fromLeftIndex;
            FromRightIndex = _fromRightIndex;
            ToLeftIndex = _toLeftIndex;
            ToRightIndex = _toRightIndex;
            NextTransitionStartTime = _nextTransitionStartTime;
            ModelOnly = _modelOnly;
            EdgeId = _edgeId;
            TransitionConformance = _transitionConformance;
            TransitionFromCaseSequenceIndex = _transitionFromCaseSequenceIndex;
            TransitionToCaseSequenceIndex = _transitionToCaseSequenceIndex;
        }
    }
}
