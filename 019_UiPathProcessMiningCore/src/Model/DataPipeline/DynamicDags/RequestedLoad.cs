/*
 * Flags with no zero member; Both = File | Query = 1 | 2 = 3.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

[Flags]
public enum RequestedLoad
{
    File = 1,
    Query = 2,
    Both = File | Query
}
