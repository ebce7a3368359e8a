namespace UiPath.ProcessMining.Core.Apps;

/// <summary>The miner that builds a process's model from its event log.</summary>
public enum MinerType
{
    Legacy,
    Modern,
    Gpu,
    Inductive,
    Hybrid,
    Bpmn,
    BpmnAnyVariant,
    DirectlyFollows,
    DbtMiner,
}
