/*
 * Converts app records: a found record's JSON model becomes a DTO, and other record kinds are
 * raised as exceptions.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Repositories.Records;

public static class AppRecordExtensions
{
    public static AppModelDto ToAppModelDto(this AppFoundRecord appFoundRecord)
    {
        var am = JsonConvert.DeserializeObject<AppModelDto>(appFoundRecord.Model);
        // A JSON null literal deserializes to null, which is rejected as an invalid model.
        if (am == null)
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.InvalidJsonModel,
                new Dictionary<string, string> { ["message"] = "null model" });
        }
        return am;
    }

    public static AppFoundRecord AsAppFoundRecord(this AppRecord appRecord, AppId id)
    {
        // Any record other than found or bad status is reported as not found.
        return appRecord switch
        {
            AppFoundRecord ar => ar,
            BadStatusRecord(var status) => throw new BadAppStatusException(id, status),
            _ => throw new AppNotFoundException(id)
        };
    }
}
