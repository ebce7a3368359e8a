/*
 * Holds one build-wide constant, the minimum configuration version, built from four 16-bit parts.
 */
using System.Diagnostics.CodeAnalysis;
using Wellano.Common;
using Wellano.Common.VersionHistory;
using Wellano.Licensing;
using Wellano.Web;

namespace Xtract.Common;

public static class BuildConstants
{
  public static readonly VersionNumber MinConfigVersion = new VersionNumber((ushort) 2024, (ushort) 10, (ushort) 30, (ushort) 35);
}
