/*
 * Try-lookup of a field by id; when it returns true, field is not null.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public delegate bool TryGetFieldFunc(FieldId id, [NotNullWhen(true)] out IField? field);
