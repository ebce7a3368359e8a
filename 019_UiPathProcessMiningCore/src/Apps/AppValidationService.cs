/*
 * Validates an app model by passing it to the provider's FromDto, which is given the app's
 * details. The async overload takes the data model from the dbt project and builds one from the
 * app when the project has none. The JObject overload first round-trips the JSON through
 * AppModelDto, validates that result and returns the round-tripped camel-case JSON string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.DbtApp;

namespace UiPath.ProcessMining.Core.Apps;

public class AppValidationService : IAppValidationService
{
    private readonly IAppModelProviderService _appModelProviderService;

    public AppValidationService(IAppModelProviderService appModelProviderService)
    {
        _appModelProviderService = appModelProviderService;
    }

    public async Task<AppModel> ValidateApp(
        AppModelDto appModel,
        DbtProject dbtProject,
        CancellationToken cancellationToken
    )
    {
        // The app-derived data model is used only when the dbt project yields null.
        var dataModel =
            await dbtProject.TryGetDataModelDtoAsync(cancellationToken)
            ?? appModel.CreateDataModel();

        return ValidateApp(appModel, new AppModelDetails(dataModel));
    }

    public AppModel ValidateApp(AppModelDto model, AppModelDetails details)
    {
        // FromDto always validates references, so fields the data model lacks fail validation.
        return _appModelProviderService.FromDto(model, details);
    }

    public string ValidateApp(JObject model, AppModelDetails details)
    {
        var reSerialized = AppSerialization.ReSerialize(model);
        // When deserialization gives null, no validation runs and the JSON is rejected as not
        // understandable.
        var app = JsonConvert.DeserializeObject<AppModelDto>(reSerialized);
        if (app is not null)
        {
            ValidateApp(app, details);
        }
        else
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.JsonNotUnderstandable);
        }

        return reSerialized;
    }
}
