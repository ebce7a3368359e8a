/*
 * Repairs metrics in app JSON whose text contains "_migrated_left". Under data.metrics, each
 * metric gets a display name derived from its id and an empty context list when either is missing.
 * A divide expression of a sum over a distinct count is rebuilt with hotfixed aggregate ids. The
 * document is always reported as succeeded, and SetContextAsync sets no context.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;
using UiPath.ProcessMining.Core.Utils;
using UiPath.ProcessMining.Services.AppTransformation;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration.Migrations;

public class MetricDisplayFixMigration : IMigration
{
    public string Id => nameof(MetricDisplayFixMigration);

    public int OrderNumber => 2;

    public bool ShouldBeApplied(string input) => input.Contains("_migrated_left");

    public (string, bool) Migrate(string input, MigrationContext migrationContext)
    {
        JObject? obj = JObject.Parse(input);
        var metrics = obj["data"]?["metrics"]?.Children().ToList();
        if (metrics is null)
        {
            // not found, nothing to do. Set success to true so it's not retried.
            return (obj.ToString(), true);
        }

        foreach (var metric in metrics)
        {
            if (Utils.Utils.TryDeserialize<MetricNode>(metric.ToString(), out MetricNode? result) && result is not null)
            {
                // The display falls back to the id with underscores turned into spaces, so
                // "case_count" becomes "case count".
                string? display = result.Id?.Replace('_', ' ');
                if (result.Display is null && display is not null)
                {
                    metric["display"] = display;
                }

                if (result.Context is null)
                {
                    metric["context"] = new JArray();
                }

                // The expression property is looked up case-insensitively and is replaced only
                // when it parses as a divide and CreateExpression returns a rebuilt node.
                if (metric is JObject metricObj && metricObj.TryGetValue("expression", StringComparison.OrdinalIgnoreCase, out var expressionToken) &&
                    Utils.Utils.TryDeserialize<OperatorDivideDto>(expressionToken.ToString(), out var expression) && expression != null)
                {
                    var replacement = CreateExpression(expression);
                    if (replacement != null)
                    {
                        expressionToken.Replace(JToken.FromObject(replacement));
                    }
                }
            }
        }

        // Metrics that fail to deserialize are left untouched, and success is reported even when
        // no metric changed.
        return (obj.ToString(), true);
    }

    public Task SetContextAsync(IAppTransformationService appTransformationService, MigrationContext migrationContext, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    private static ExpressionNodeDto? CreateExpression(OperatorDivideDto from)
    {
        // Only a sum divided by a distinct count is rebuilt; any other divide returns null, so the
        // original expression stays.
        if (from.Left is SumAggregateDto leftSum &&
            from.Right is CountDistinctAggregateDto rightCountDistinct)
        {
            // Renames the ids, so "x_migrated_left" becomes "x_migrated_hotfixed_left"; if the
            // id's string is null, "left_id" is used instead.
            var name1 = leftSum.Id.ToString()?.Replace("migrated_left", "migrated_hotfixed_left") ?? "left_id";
            var name2 = rightCountDistinct.Id.ToString()?.Replace("migrated_right", "migrated_hotfixed_right") ?? "right_id";
            return new OperatorDivideDto
            {
                Left = new SumAggregateDto
                {
                    Id = new(name1),
                    Argument = leftSum.Argument,
                    Filters = leftSum.Filters
                },
                Right = new CountDistinctAggregateDto
                {
                    Id = new(name2),
                    Argument = rightCountDistinct.Argument
                }
            };
        }

        return null;
    }

    /// <summary>
    /// Holds only the fields the migration reads; changes are written through the JToken, not
    /// through this object.
    /// </summary>
    internal class MetricNode
    {
        public string? Id { get; set; } = null!;
        public string? Display { get; set; } = null!;
        public IEnumerable<string>? Context { get; set; }
    }
}
