/*
 * Base for extractors that holds the definition and wraps the derived Run and Finish steps. Each
 * public call first sets RunLogger to the caller's logger tagged with LogSource. Run checks for
 * cancellation before anything else and leaves RunLogger set afterwards, while Finish clears it
 * even when the derived step throws. The Log helpers write through RunLogger and do nothing when
 * no logger was given.
 */
using System;
using System.Threading;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
    public abstract class ExtractorBase<TExtractionDefinition> : IExtractor
        where TExtractionDefinition : class, IExtractionDefinition
    {
        protected abstract string LogSource { get; }

        protected TExtractionDefinition Definition { get; }

        protected LogWithSource? RunLogger { get; private set; }

        protected ExtractorBase(TExtractionDefinition definition)
        {
            Definition = definition ?? throw new ArgumentNullException(nameof(definition));
        }

        protected abstract void Run(Action<IResultTable>processResult, CancellationToken cancellationToken);

        public void Run(Action<IResultTable> processResult, ILog? logger)
            => Run(processResult, logger, CancellationToken.None);

        public void Run(Action<IResultTable> processResult, ILog? logger, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A null logger leaves RunLogger null, which turns every Log helper into a no-op.
            RunLogger = logger?.WithSource(LogSource);
            Run(processResult, cancellationToken);
        }

        protected virtual void Finish(bool success)
        {
        }

        public void Finish(bool success, ILog? logger)
        {
            RunLogger = logger?.WithSource(LogSource);
            try
            {
                Finish(success);
            }
            finally
            {
                // Cleared in finally so the logger passed to Finish is not kept after Finish
                // returns or throws.
                RunLogger = null;
            }
        }

        protected void Log(LogLevel level, FormattableString message) => RunLogger?.Log(level, message);
        /// <summary>
        /// Wrapping the string as a single argument keeps braces inside the message from being read
        /// as placeholders.
        /// </summary>
        protected void Log(LogLevel level, string message) => RunLogger?.Log(level, $"{message}");
        protected virtual void LogInfo(FormattableString message) => Log(LogLevel.Info, message);
        protected virtual void LogDebug(FormattableString message) => Log(LogLevel.Debug, message);
        protected void LogError(FormattableString message) => Log(LogLevel.Error, message);
        /// <summary>
        /// Logs through Err with the exception attached instead of through a level.
        /// </summary>
        protected void LogError(string message, Exception exception) => RunLogger?.Err($"{message}", exception);
        protected void LogWarning(FormattableString message) => Log(LogLevel.Warning, message);
    }
}
