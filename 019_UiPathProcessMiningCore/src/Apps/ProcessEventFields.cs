using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
namespace UiPath.ProcessMining.Core.Apps;

/// <param name="Activity">Source column</param>
/// <param name="Order">Source column </param>
/// <param name="Start">Source column </param>
/// <param name="End">Source column </param>
/// <param name="User">Source column </param>
/// <param name="EventCost">Source column </param>
/// <param name="Automated">Source column </param>
/// <param name="ProcessingTime">Source column</param>
/// <param name="ParentEventId">Source column </param>
/// <param name="PtsJobId">Source column </param>
/// <param name="ActionCenterTaskId">Source column </param>
/// <param name="EventId">Source column </param>
public record ProcessEventFields(
    ColumnField Activity,
    ColumnField Order,
    ColumnField Start,
    ColumnField End,
    ColumnField User,
    ColumnField EventCost,
    ColumnField Automated,
    ColumnField ProcessingTime, 
    ColumnField? ParentEventId = null,
    ColumnField? PtsJobId = null,
    ColumnField? ActionCenterTaskId = null,
    ColumnField? EventId = null
)
{
    /// <summary>
    /// Built once from the constructor values, so a `with` copy keeps this set rather than
    /// rebuilding it. Unset optional columns are dropped, the cast to object keeps the null test
    /// off any overloaded ==, and columns equal to each other appear once.
    /// </summary>
    public HashSet<ColumnField> All { get; } = new[]
            {
                Activity, Order, Start, End, User, EventCost, Automated, ProcessingTime, ParentEventId,
                PtsJobId, ActionCenterTaskId, EventId
            }
            .Where(c => (object?)c != null)
            .Cast<ColumnField>()
            .ToHashSet();
}
