/*
 * Lists the kinds of action an audit entry can record. JSON carries each action as its EnumMember
 * string, which here equals the member name. Because the strings are spelled out, renaming a
 * member in C# leaves the stored value unchanged as long as its EnumMember value is kept.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Repositories.Audit;

[JsonConverter(typeof(StringEnumConverter))]
public enum Action
{
    /// <summary>
    /// App lifecycle actions: create, clone, delete and update an app, its blob URI and its status.
    /// </summary>
    [EnumMember(Value = "CreateApp")]
    CreateApp,
    [EnumMember(Value = "CloneApp")]
    CloneApp,
    [EnumMember(Value = "DeleteApp")]
    DeleteApp,
    [EnumMember(Value = "UpdateApp")]
    UpdateApp,
    [EnumMember(Value = "UpdateBlobUri")]
    UpdateBlobUri,
    [EnumMember(Value = "UpdateAppStatus")]
    UpdateAppStatus,
    /// <summary>
    /// Access actions on permissions, role memberships and roles.
    /// </summary>
    [EnumMember(Value = "AddPermission")]
    AddPermission,
    [EnumMember(Value = "SetPermission")]
    SetPermission,
    [EnumMember(Value = "DeletePermission")]
    DeletePermission,
    [EnumMember(Value = "SetRoleMemberships")]
    SetRoleMemberships,
    [EnumMember(Value = "DeleteRoleMemberships")]
    DeleteRoleMemberships,
    [EnumMember(Value = "AddRole")]
    AddRole,
    /// <summary>
    /// Publication, edit and data ingestion actions.
    /// </summary>
    [EnumMember(Value = "AddPublication")]
    AddPublication,
    [EnumMember(Value = "AddEdit")]
    AddEdit,
    [EnumMember(Value = "DataIngestion")]
    DataIngestion,
    /// <summary>
    /// Adding or removing restricted fields and their assignments.
    /// </summary>
    [EnumMember(Value = "SetRestrictedField")]
    SetRestrictedField,
    [EnumMember(Value = "RemoveRestrictedField")]
    RemoveRestrictedField,
    [EnumMember(Value = "SetRestrictedFieldAssignment")]
    SetRestrictedFieldAssignment,
    [EnumMember(Value = "RemoveRestrictedFieldAssignment")]
    RemoveRestrictedFieldAssignment,
    /// <summary>
    /// Create, update and delete a set of rules, and add or remove its assignments.
    /// </summary>
    [EnumMember(Value = "AddSetOfRules")]
    AddSetOfRules,
    [EnumMember(Value = "UpdateSetOfRules")]
    UpdateSetOfRules,
    [EnumMember(Value = "DeleteSetOfRules")]
    DeleteSetOfRules,
    [EnumMember(Value = "AddSetOfRulesAssignment")]
    AddSetOfRulesAssignment,
    [EnumMember(Value = "RemoveSetOfRulesAssignment")]
    RemoveSetOfRulesAssignment
}
