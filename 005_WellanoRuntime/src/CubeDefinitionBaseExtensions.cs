using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Wellano.Common;
using Wellano.Extractors.Cube;
using Wellano.Extractors.Common;
using Wellano.Persistence.Infos;

namespace Wellano.Runtime;

/// <summary>
/// Contains .Net implementations of logic needed for InfoCubes.
/// </summary>
public static class CubeDefinitionBaseExtensions
{
    /// <summary>
    /// Dimension names may start with a slash and contain spaces, hyphens and slashes after the
    /// first character.
    /// </summary>
    private const string ValidDimensionNameRegex = @"[A-Za-z0-9_/][A-Za-z0-9_ \-/]*";
    /// <summary>
    /// A lone "#" is accepted as a member name besides the regular character set.
    /// </summary>
    private const string ValidMemberNameRegex = @"(([A-Za-z0-9_][A-Za-z0-9_ \-]*)|(#))";

    /// <summary>
    /// Loads field infos from the BwCube's dimensions and their associated selection restrictions.
    /// </summary>
    /// <returns>The field infos, or an empty list if the cube definition has no dimensions.</returns>
    public static NamedList<FieldInfo> LoadBwCubeFieldInfo(this CubeDefinitionBase cubeDefinition)
    {
        var cubeDimensions = cubeDefinition.CubeDimensions;
        // A null dimension list yields an empty result instead of an exception.
        if (cubeDimensions == null)
            return new(0);

        var fieldInfos = new NamedList<FieldInfo>(cubeDimensions.Count);
        foreach (var dimension in cubeDimensions)
        {
            IList<SingleValueSelectionInfo> singleValueSelectionInfos =
                new List<SingleValueSelectionInfo>();
            IList<RangeValueSelectionInfo> rangeValueSelectionInfos =
                new List<RangeValueSelectionInfo>();

            foreach (var selection in dimension.Selections)
            {
                // Selections of any type other than single value or value range are dropped
                // silently.
                switch (selection)
                {
                    case SingleValueSelection singleValueSelection:
                        singleValueSelectionInfos.Add(
                            new SingleValueSelectionInfo(singleValueSelection.Value)
                        );
                        break;

                    case ValueRangeSelection valueRangeSelection:
                        rangeValueSelectionInfos.Add(
                            new RangeValueSelectionInfo(
                                valueRangeSelection.LowerValue,
                                valueRangeSelection.UpperValue
                            )
                        );
                        break;

                    default:
                        break;
                }
            }

            // Each dimension gets one entry even when it has no selections, with both lists empty.
            fieldInfos.Add(
                new FieldInfo(dimension.Name, singleValueSelectionInfos, rangeValueSelectionInfos)
            );
        }

        return fieldInfos;
    }

    /// <summary>
    /// Gets a dimensional unique member name by adding the reference dimension name in square
    /// brackets before a relative unique member name.
    /// </summary>
    /// <param name="memberName">The member name that should be converted.</param>
    /// <param name="referenceDimensionName">The dimension name without square brackets that is used to build the
    ///     full unique dimension name.</param>
    public static string MemberNameToUniqueMemberName(in string memberName, 
        string referenceDimensionName)
    {
        if (string.IsNullOrWhiteSpace(memberName))
            throw new ArgumentNullOrEmptyException(nameof(memberName));
        if (string.IsNullOrWhiteSpace(referenceDimensionName))
            throw new ArgumentNullOrEmptyException(nameof(referenceDimensionName));

        // Order matters: the qualified form is tested first because the bare-member pattern would
        // not match it anyway, but the bracketed relative form must be tested before the
        // unbracketed one.
        if (Regex.IsMatch(memberName, $@"^\[{ValidDimensionNameRegex}\]\.\[{ValidMemberNameRegex}\]$"))
        {
            // This is a valid dimension member name
            return memberName;
        }
        else if (Regex.IsMatch(memberName, $@"^\[{ValidMemberNameRegex}\]$"))
        {
            // This is a relative dimension member name, i.e. a member name without the dimension name
            return '[' + referenceDimensionName + "]." + memberName;
        }
        else if (Regex.IsMatch(memberName, $@"^{ValidMemberNameRegex}$"))
        {
            // This is a relative dimension member name, i.e. a member name without the dimension name & brackets
            return '[' + referenceDimensionName + "].[" + memberName + ']';
        }
        else
        {
            // Null or whitespace is rejected earlier; this branch covers names with characters
            // outside the allowed sets, such as a dot inside a bare name.
            throw new ArgumentException("The given member name '" + memberName + "' is in an unsupported format.");
        }
    }
}
