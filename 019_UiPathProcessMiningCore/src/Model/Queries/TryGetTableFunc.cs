/*
 * Try-lookup of a table by string id; when it returns true, table is not null.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public delegate bool TryGetTableFunc(string id, [NotNullWhen(true)] out Table? table);
