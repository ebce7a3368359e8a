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

/// <summary>Whether an automation starts by itself when its trigger conditions match.</summary>
public enum AutomationTriggerType
{
    Manual,
    Automatic,
}

/// <summary>How urgent an automation triggered by a field value is.</summary>
public enum Priority
{
    Low,
    Medium,
    High,
}
