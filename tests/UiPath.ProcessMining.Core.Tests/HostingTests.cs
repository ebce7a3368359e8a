using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.FeatureFlags;
using UiPath.ProcessMining.Core.FeatureFlags.Contract;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Telemetry;
using UiPath.ProcessMining.ErrorReporting;
using UiPath.ProcessMining.ErrorReporting.UserMessageContainer;

namespace UiPath.ProcessMining.Core.Tests;

public class HostingTests
{
    [Fact]
    public void Reported_dsl_keys_reach_the_user_with_their_category_and_a_copy_of_the_details()
    {
        var messages = new UserMessages();
        var service = new MessageReportingService(messages, NullLogger<MessageReportingService>.Instance,
            new HostingEnvironment(), new DummyTelemetryService());
        var details = new Dictionary<string, string> { ["TableName"] = "Cases" };

        service.Report(UserWarning.ExistingTableWillBeReplaced, details);
        service.Report(UserInformation.UpdatingStatistics);
        details["TableName"] = "changed";

        Assert.Collection(messages.Messages,
            m => Assert.Equal((nameof(UserWarning.ExistingTableWillBeReplaced), MessageCategory.Warning, "Cases"),
                (m.Key, m.Category, m.Details["TableName"])),
            m => Assert.Equal((MessageCategory.User, 0), (m.Category, m.Details.Count)));
    }

    [Fact]
    public void Feature_flags_are_read_by_path_case_insensitively_with_typed_defaults()
    {
        var options = new FeatureFlagsOptions
        {
            Features = { ["Query"] = new Dictionary<string, object> { ["Segmented"] = "True", ["Limit"] = "12", ["Bad"] = "{" } }
        };
        var flags = new AppSettingsFeatureProvider(Options.Create(options), NullLogger<AppSettingsFeatureProvider>.Instance);

        Assert.True(flags.Get<bool>("query.segmented"));
        Assert.Equal(12, flags.Get<int>("Query.Limit"));
        Assert.Equal(0, flags.Get<int>("Query.Missing"));
        Assert.Equal(string.Empty, flags.Get<string>("Missing"));
        Assert.Empty(flags.GetObject<List<int>>("Query.Bad"));
    }
}
