/*
 * Wraps a DataModelDto as the Model of an immutable record.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Entities;

public record AppDataModel(DataModelDto Model);
