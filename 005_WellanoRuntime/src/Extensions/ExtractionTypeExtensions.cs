using System;
using Wellano.Extractors.Bapi;
using Wellano.Extractors.Common;
using Wellano.Extractors.Cube.Common;
using Wellano.Extractors.DeltaQ;
using Wellano.Extractors.Hierarchy;
using Wellano.Extractors.Odata;
using Wellano.Extractors.Odp;
using Wellano.Extractors.OdpOData;
using Wellano.Extractors.Ohs;
using Wellano.Extractors.Query;
using Wellano.Extractors.Report;
using Wellano.Extractors.Table;
using Wellano.Extractors.TableCDC;
using Wellano.Persistence;

namespace Wellano.Runtime.Extensions
{
    public static class ExtractionTypeExtensions
    {
        /// <summary>
        /// Same mapping as Utils.NewDefinition: a new, empty definition per type. Preview and None
        /// throw InvalidOperationException, and unlisted values throw NotImplementedException.
        /// </summary>
        public static IExtractionDefinition ToExtractionDefinition(this ExtractionType self)
        {
            return self switch
            {
                ExtractionType.Bapi => new BapiDefinition(),
                ExtractionType.Cube => new CubeExtractionDefinition(),
                ExtractionType.DeltaQ => new DeltaQExtractionDefinition(),
                ExtractionType.Hierarchy => new HierarchyDefinition(),
                ExtractionType.Odp => new OdpDefinition("XU"),
                ExtractionType.Ohs => new OhsExtractionDefinition(),
                ExtractionType.Query => new QueryExtractionDefinition(),
                ExtractionType.Report => new ReportExtractionDefinition(),
                ExtractionType.Table => new TableExtractionDefinition(),
                ExtractionType.TableCDC => new TableCdcExtractionDefinition(),
                ExtractionType.OData => new ODataExtractionDefinition(),
                ExtractionType.OdpOData => new Definition(),
                ExtractionType.Preview => throw new InvalidOperationException(),
                ExtractionType.None => throw new InvalidOperationException("Extraction type is unknown."),
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Unlike ToExtractionDefinition, this has no OdpOData or Preview case, so both fall
        /// through to NotImplementedException. Only None gives the "unknown"
        /// InvalidOperationException.
        /// </summary>
        public static IExtractionDefinition ToUsageExtractionDefinition(this ExtractionType self)
        {
            return self switch
            {
                ExtractionType.Bapi => new BapiDefinition(),
                ExtractionType.Cube => new CubeExtractionDefinition(),
                ExtractionType.DeltaQ => new DeltaQExtractionDefinition(),
                ExtractionType.Hierarchy => new HierarchyDefinition(),
                ExtractionType.Odp => new OdpDefinition("XU"),
                ExtractionType.Ohs => new OhsExtractionDefinition(),
                ExtractionType.Query => new QueryExtractionDefinition(),
                ExtractionType.Report => new ReportExtractionDefinition(),
                ExtractionType.Table => new TableExtractionDefinition(),
                ExtractionType.TableCDC => new TableCdcExtractionDefinition(),
                ExtractionType.OData => new ODataExtractionDefinition(),
                ExtractionType.None => throw new InvalidOperationException("Extraction type is unknown."),
                _ => throw new NotImplementedException(),
            };
        }
    }
}
