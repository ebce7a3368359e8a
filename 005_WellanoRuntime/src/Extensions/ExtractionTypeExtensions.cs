/*
 * Maps an ExtractionType to a fresh, empty definition object of the matching kind. Only Table
 * produces one, a TableExtractionDefinition. The listed families throw NotSupportedException
 * naming the type, Unknown throws InvalidOperationException, and any value not listed falls to
 * NotImplementedException.
 */
using System;
using Wellano.Extractors.Common;
using Wellano.Extractors.Table;
using Wellano.Persistence;

namespace Wellano.Runtime.Extensions
{
    public static class ExtractionTypeExtensions
    {
        public static IExtractionDefinition ToExtractionDefinition(this ExtractionType self)
        {
            // Example: ExtractionType.Table returns a new TableExtractionDefinition, while
            // ExtractionType.ODP throws with the message "Extraction type ODP is not available."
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

        /// <summary>
        /// Uses the same mapping as ToExtractionDefinition, except that Preview has no arm here.
        /// Preview therefore lands in the default case and throws NotImplementedException instead
        /// of InvalidOperationException.
        /// </summary>
        public static IExtractionDefinition ToUsageExtractionDefinition(this ExtractionType self)
        {
            return self switch
            {
                // These families are not part of this build: a run of such a type reports it.
                ExtractionType.BAPI or ExtractionType.BWCube or ExtractionType.DeltaQ or ExtractionType.Hierarchy or ExtractionType.ODP or ExtractionType.OHS
                    or ExtractionType.Query or ExtractionType.Report or ExtractionType.TableCDC or ExtractionType.OData or ExtractionType.OdpOData
                    => throw new NotSupportedException($"Extraction type {self} is not available."),
                ExtractionType.Table => new TableExtractionDefinition(),
                ExtractionType.Unknown => throw new InvalidOperationException("Extraction type is unknown."),
                _ => throw new NotImplementedException(),
            };
        }
    }
}
