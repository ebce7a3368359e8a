/*
 * Bundles the inputs a materialization step needs into one record exposed through
 * IMaterializationContext.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

using MaterializationDetails;
using Apps;
using Apps.DataModel;
using Common;

/// <summary>
/// UserDataModel defaults to null when omitted; being a record, equality compares all six values.
/// </summary>
public record MaterializationContext(
    MaterializeMode MaterializeMode,
    AppModelDto AppModelDto,
    MaterializationDetailsDto QmDetailsDto,
    IFieldIdGenerator FieldIdGenerator,
    string DbtSchemaName,
    DataModelDto? UserDataModel = null
) : IMaterializationContext;
