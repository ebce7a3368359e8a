/*
 * Three entry points validate an app model from a dto with its dbt project, from a dto with
 * details, or from raw JSON.
 */
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Core.Services.DbtApp;

namespace UiPath.ProcessMining.Core.Apps;

public interface IAppValidationService
{
    Task<AppModel> ValidateApp(AppModelDto appModel, DbtProject dbtProject, CancellationToken cancellationToken);
    AppModel ValidateApp(AppModelDto model, AppModelDetails details);
    string ValidateApp(JObject model, AppModelDetails details);
}
