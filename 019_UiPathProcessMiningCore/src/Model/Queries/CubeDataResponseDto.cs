/*
 * Declares a special value whose type is "rest", and a record holding one metric's values, its
 * ungrouped value and its stacked values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Model.Queries
{
    public record Reststack : ISpecialValue
    {
        public string Type => "rest";
    }

    public record MetricResponseEntryDto(IList<object> Values = null, object Ungrouped = null, IList<IList<object>> StackValues = null);
}
