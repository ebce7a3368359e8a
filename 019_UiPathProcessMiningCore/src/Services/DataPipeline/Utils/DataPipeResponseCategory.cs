/*
 * Three sensitivity levels for data pipeline responses: none, customer data, or secrets.
 */
namespace UiPath.ProcessMining.Core.Services.DataPipeline.Utils;

public enum DataPipeResponseCategory
{
    NotSensitive,
    SensitiveCustomerData,
    SensitiveSecrets
}
