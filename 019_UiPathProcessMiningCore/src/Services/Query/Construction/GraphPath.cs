using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>A foreign key between two tables and the direction it is walked in.</summary>
public record TableRelationships(ReferenceField RefField, RelationshipType Type);

/// <summary>One step of a walk through the table graph: the table reached and the relation used.</summary>
public record PathElement(Table Table, TableRelationships Relation);

/// <summary>The steps from a start table to an end table, start excluded.</summary>
public class GraphPath : List<PathElement>;
