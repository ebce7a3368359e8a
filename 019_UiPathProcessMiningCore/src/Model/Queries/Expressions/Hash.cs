namespace UiPath.ProcessMining.Core.Model.Queries.Expressions;

/// <summary>Digest of a calculated field's settings; equal settings give equal hashes.</summary>
[StronglyTypedId(Template.String)]
public readonly partial struct Hash;
