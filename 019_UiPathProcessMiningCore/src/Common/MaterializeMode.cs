namespace UiPath.ProcessMining.Core.Common;

/// <summary>
/// The steps a materialization run takes; Full runs both. The lower-cased name is the command
/// word of the run.
/// </summary>
[Flags]
public enum MaterializeMode
{
    Prepare = 1,
    Materialize = 2,
    Full = Prepare | Materialize
}
