/*
 * Group, version, plural and kind that together identify the DbtApp Kubernetes custom resource
 * type.
 */
namespace UiPath.ProcessMining.Core.Model.Kubernetes;

public static class DbtAppConstants
{
    public const string Group = "pmc.uipath.com";
    public const string Version = "v1";
    public const string Plural = "dbtapps";
    public const string Kind = "DbtApp";
}
