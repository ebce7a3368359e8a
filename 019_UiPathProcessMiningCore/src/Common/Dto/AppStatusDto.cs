/*
 * Status record pairing a raw status byte with an optional data sink identifier.
 */
using UiPath.ProcessMining.Core.Model.DataPipeline;

namespace UiPath.ProcessMining.Core.Common.Dto
{
    public record AppStatusDto
    {
        public byte Status { get; init; }
        /// <summary>
        /// Null when the status is not tied to any data sink.
        /// </summary>
        public DatasinkId? DatasinkId { get; init; }
    }
}
