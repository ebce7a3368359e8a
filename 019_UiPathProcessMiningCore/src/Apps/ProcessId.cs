namespace UiPath.ProcessMining.Core.Apps;

[StronglyTypedId(Template.String)]
public readonly partial struct ProcessId;
