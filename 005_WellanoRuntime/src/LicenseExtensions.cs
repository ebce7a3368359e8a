/*
 * Maps each persisted extraction type to the license component required to run it.
 */
using System;
using Wellano.Licensing;
using Persistence = Wellano.Persistence;

namespace Wellano.Runtime
{
    public static class LicenseExtensions
    {
        /// <summary>
        /// Every named type has its own arm, including Unknown, which maps to None like the
        /// metadata types. A value outside the enum's named members, such as a cast integer, throws
        /// ArgumentOutOfRangeException. So does any ExtractionType member that has no arm here.
        /// </summary>
        public static LicenseComponent IntoLicenseComponent(this Persistence.ExtractionType t) => t switch
        {
            Persistence.ExtractionType.Unknown => LicenseComponent.None,
            Persistence.ExtractionType.Table => LicenseComponent.TableSource,
            Persistence.ExtractionType.Query => LicenseComponent.QuerySource,
            Persistence.ExtractionType.TableCDC => LicenseComponent.TableCDCSource,
            Persistence.ExtractionType.Hierarchy => LicenseComponent.HierarchySource,
            Persistence.ExtractionType.Scripting => LicenseComponent.ScriptingSource,
            Persistence.ExtractionType.BWCube => LicenseComponent.CubeSource,
            Persistence.ExtractionType.Report => LicenseComponent.ReportSource,
            Persistence.ExtractionType.CustomCode => LicenseComponent.CustomCode,
            Persistence.ExtractionType.DeltaQ => LicenseComponent.DeltaQSource,
            Persistence.ExtractionType.ODP => LicenseComponent.OdpSource,
            Persistence.ExtractionType.Metadata => LicenseComponent.None,
            Persistence.ExtractionType.OdpOData => LicenseComponent.OdpODataSource,
            Persistence.ExtractionType.Metadata20 => LicenseComponent.None,
            Persistence.ExtractionType.Metadata40 => LicenseComponent.None,
            // Yes, this is odd: we lowered the license to None for all kinds of Metadata
            // extractions because it is included in all licenses anyways.
            _ => throw new ArgumentOutOfRangeException(nameof(t), t, "Unknown extraction type."),
        };
    }
}
