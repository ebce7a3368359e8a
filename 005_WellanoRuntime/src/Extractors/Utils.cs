using Wellano.Extractors.Bapi;
using Wellano.Extractors.Common;
using Wellano.Extractors.Cube.Common;
using Wellano.Extractors.DeltaQ;
using Wellano.Extractors.Hierarchy;
using Wellano.Extractors.Odp;
using Wellano.Extractors.Ohs;
using Wellano.Extractors.Query;
using Wellano.Extractors.Report;
using Wellano.Extractors.Table;
using Wellano.Extractors.TableCDC;
using Wellano.Extractors.Odata;
using Wellano.Extractors.OdpOData;
using Wellano.Persistence;
using System;

namespace Wellano.Runtime.Extractors
{
    public static class Utils
    {
        /// <summary>
        /// Returns a new, empty definition for the given extraction type. Preview and None throw
        /// InvalidOperationException, and any value not listed throws NotImplementedException.
        /// </summary>
        public static IExtractionDefinition NewDefinition(this ExtractionType self)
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
    }
}
