/*
 * Gives ExtractionType a NewDefinition extension that returns an empty definition to be filled,
 * mapping types exactly as ToExtractionDefinition does. Table yields a TableExtractionDefinition,
 * Preview and Unknown throw InvalidOperationException, the listed unavailable families throw
 * NotSupportedException, and any other value throws NotImplementedException.
 */
using Wellano.Extractors.Common;
using Wellano.Extractors.Table;
using Wellano.Persistence;
using System;

namespace Wellano.Runtime.Extractors
{
    public static class Utils
    {
        public static IExtractionDefinition NewDefinition(this ExtractionType self)
        {
            return self switch
            {
                // These families are not part of this build: a run of such a type reports it.
                ExtractionType.BAPI or ExtractionType.BWCube or ExtractionType.DeltaQ or ExtractionType.Hierarchy or ExtractionType.ODP or ExtractionType.OHS
                    or ExtractionType.Query or ExtractionType.Report or ExtractionType.TableCDC or ExtractionType.OData or ExtractionType.OdpOData
                    => throw new NotSupportedException($"Extraction type {self} is not available."),
                ExtractionType.Table => new TableExtractionDefinition(),
                ExtractionType.Preview => throw new InvalidOperationException(),
                ExtractionType.Unknown => throw new InvalidOperationException("Extraction type is unknown."),
                _ => throw new NotImplementedException(),
            };
        }
    }
}
