namespace UiPath.ProcessMining.Core.Apps;

/// <summary>The JSON "Type" of a field: a column of its table or a calculated expression.</summary>
public enum FieldType
{
    Column,
    Calculated,
}

/// <summary>Whether a field is offered as a filter.</summary>
public enum FieldVisibility
{
    Visible,
    Hidden,
}

/// <summary>The JSON "Type" of an automation input.</summary>
public enum AutomationInputType
{
    Field,
    Custom,
    Text,
}
