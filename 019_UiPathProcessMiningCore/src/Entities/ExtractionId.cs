namespace UiPath.ProcessMining.Core.Entities;

[StronglyTypedId(Template.Guid)]
public readonly partial struct ExtractionId;
