/*
 * Hands its fixed result table to the callback once per Run and ignores the logger and token;
 * Finish does nothing.
 */
using System;
using System.Threading;
using Wellano.Logging;

namespace Wellano.Extractors.Common.TestDoubles;

public class StubExtractor : IExtractor
{
    protected readonly IResultTable ResultTable;

    public StubExtractor(IResultTable resultTable)
    {
        ResultTable = resultTable;
    }

    public virtual void Run(Action<IResultTable> processResult, ILog logger)
    {
        processResult(ResultTable);
    }

    public virtual void Run(Action<IResultTable> processResult, ILog logger, CancellationToken cancellationToken)
    {
        // The token-taking overload delegates here, so overriding the two-argument Run covers
        // both.
        Run(processResult, logger);
    }

    public virtual void Finish(bool success, ILog logger)
    {
    }
}
