/*
 * Groups an extractor identifier with usage data, version, license serial and product strings as
 * one value-compared positional record.
 */
using System;





using UiPath.ProcessMining.Core.Entities;



namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors



{
    public record ExtractorUsageUploadDto(
       ExtractorId Id,
    string UsageData,
    string Version,
    string LicenseSerial,
    string Product
);
}
