namespace UiPath.ProcessMining.Core.Entities;

[StronglyTypedId(Template.Int)]
public readonly partial struct EditVersion;
