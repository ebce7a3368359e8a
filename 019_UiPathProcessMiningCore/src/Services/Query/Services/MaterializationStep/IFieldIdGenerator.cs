/*
 * Creates a new field id for a table and column pair.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public interface IFieldIdGenerator
{
    FieldId NewFieldId(TableAndColumn key);
}
