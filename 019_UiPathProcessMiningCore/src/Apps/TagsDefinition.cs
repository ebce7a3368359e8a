/*
 * Pairs the column holding tag names with an optional tag-type column.
 */
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Apps;

public record TagsDefinition(ColumnField Name, ColumnField? Type);
