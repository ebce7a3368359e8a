/*
 * Base for filters on one field; the filter's table and its field list both come from that single
 * dimension.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Filters;

public abstract class SingleFieldFilter(IField dimension, bool invert) : Filter(invert)
{
    public IField Dimension { get; } = dimension;

    public override Table Table => Dimension.Table;

    public override IEnumerable<IField> GetFields() => [Dimension];
}
