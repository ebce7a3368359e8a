using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Generation;

/// <summary>
/// Generates a parameterized pipeline query from a tree.
/// </summary>
public interface IDataPipelineQueryGenerator
{
    ParameterizedQuery GenerateQuery(INode query);
}

/// <summary>
/// Generator for the insights staging database.
/// </summary>
public interface IDataPipelineStagingDbQueryGenerator : IDataPipelineQueryGenerator;
