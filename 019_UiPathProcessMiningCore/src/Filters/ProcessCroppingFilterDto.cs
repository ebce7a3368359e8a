/*
 * Serializable form of the process-cropping filter. ToModel resolves ProcessId to a process and
 * passes Edge and Invert through unchanged.
 */
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

public record ProcessCroppingFilterDto : EdgeFilterDto
{
    public override FilterKind Kind => FilterKind.ProcessCropping;

    public override ProcessCroppingFilter ToModel(IAppObjectResolver resolver) =>
        new(Edge, resolver.GetProcess(ProcessId), Invert);
}
