/*
 * Copies the type, activities and parent process of an accepted deviation into a new DTO that also
 * carries the given status.
 */
using UiPath.ProcessMining.Contracts.Backend;

namespace UiPath.ProcessMining.Core.Services.Deviations
{
    public static class AcceptedDeviationsExt
    {
        public static AcceptedDeviationWithStatusDto CreateAcceptedDeviationWithStatus(this AcceptedDeviationDto acceptedDeviation, AcceptedDeviationStatus status) 
            => new AcceptedDeviationWithStatusDto(acceptedDeviation.Type, acceptedDeviation.Activities, acceptedDeviation.ParentProcess, status);
    }
}
