/*
 * Declares how to build a JToken replacement for an expression node, given a dictionary of extra
 * named JTokens.
 */
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Core.Model;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration.Migrations;

internal interface ICaseAverageData
{
    JToken CreateReplacement(ExpressionNodeDto expressionNode, IDictionary<string, JToken> extraStuff);
}
