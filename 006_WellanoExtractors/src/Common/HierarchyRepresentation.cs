/*
 * Names three layouts for a hierarchy; ParentChild is the default value, zero.
 */
namespace Wellano.Extractors.Common;

public enum HierarchyRepresentation
{
    ParentChild,
    Natural,
    ParentChildWithNodeNames
}
