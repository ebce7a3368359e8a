/*
 * Describes one extraction run. An immutable ExtractionJob record holds the loaded extraction,
 * source and destination resources, the run parameters and any connections that are already open.
 * A mutable builder collects names, resources and flags and turns them into a job. BuildJobAsync
 * loads anything given only by name through the authenticated environment. It loads the extraction
 * first, because the extraction supplies the default source and destination. The job decides
 * through UseCache whether results may come from cache.
 */
using ERPConnect;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Runtime.TeltaRa;

namespace Wellano.Runtime
{
	/// <summary>
	/// Defines a job to execute an ExtractionDefinition using a (maybe pooled) SAP RFC client.
	/// </summary>
	public record ExtractionJob
	{
        /// <summary>
        /// Creates a new instance of <see cref="ExtractionJob"/>.
        /// </summary>
        public ExtractionJob
            (
              Resource<ValidPath, Extraction> Extraction
            , Resource<ValidPath, IConnectionDefinition> Source
            , RunParameters.ParameterContext Parameters
            , Resource<ValidPath, IDestinationDefinition> Destination
            , bool LoadDestinationSettings
            , IR3Connection Connection
            , IODataConnection ODataConnection
            , bool ForceUseCache)
        {
            // ODataConnection and OdataConnection are both assigned the same argument, so either
            // member returns the connection passed in.
            this.ODataConnection = ODataConnection;
            this.Source = Source;
            this.Extraction = Extraction;
            this.Destination = Destination;
            this.LoadDestinationSettings = LoadDestinationSettings;
            this.Connection = Connection;
            this.OdataConnection = ODataConnection;
            this.ForceUseCache = ForceUseCache;
            this.Parameters = Parameters;
        }

        /// <summary>
        /// Odata connection to use instead of opening a new connection.
        /// </summary>
        public IODataConnection ODataConnection { get; init; }

		public Resource<ValidPath, IConnectionDefinition> Source { get; }

        public Resource<ValidPath, Extraction> Extraction { get; }

        public Resource<ValidPath, IDestinationDefinition> Destination { get; }

		public bool LoadDestinationSettings { get; }

        /// <summary>
        /// Sap connection to use instead of opening a new connection.
        /// </summary>
        public readonly IR3Connection Connection;

        /// <summary>
        /// Odata connection to use instead of opening a new connection.
        /// </summary>
        public readonly IODataConnection OdataConnection;

        public bool ForceUseCache { get; }

        /// <summary>
        /// Extraction specific parameters gained while executing this job.
        /// </summary>
        public RunParameters.ParameterContext Parameters { get; }

        /// <summary>
        /// Returns true with the supplied connection when one was handed in. Otherwise it returns
        /// false with a null out value, so callers know they must open their own.
        /// </summary>
        public bool TryGetConnection([NotNullWhen(true)] out IR3Connection? con)
        {
            con = Connection;
            return con != null;
        }

        /// <summary>
        /// Caching is allowed only for R3 sources whose credentials come from the configured user;
        /// any other source type yields false.
        /// </summary>
        private bool IsCachingSecure() => Source.Content switch
        {
            R3ConnectionDefinition d => d.SapCredentialsMode is SapCredentialsMode.FromConfigUser,
            _ => false,
        };

        /// <summary>
        /// A definition counts as delta only if it implements IDeltaCapable and its delta flag is
        /// set.
        /// </summary>
        private static bool IsDelta(IExtractionDefinition ed) => ed is IDeltaCapable { IsDeltaEnabled: true };

        /// <summary>
        /// The credential check gates everything, so ForceUseCache cannot enable caching for an
        /// unsuitable source. Example: a FromConfigUser source without force, with a pull
        /// destination, a non-delta definition, cache enabled, no preview and no ignore-cache gives
        /// true. Turning on preview for the same job gives false.
        /// </summary>
        public bool UseCache(IExtractionDefinition ed)
        {
            if (IsCachingSecure())
            {
                if (ForceUseCache)
                {
                    return true;
                }
                else
                {
                    return Destination.Content.DestinationInfo.IsPullDestination && !IsDelta(ed) && !Parameters.IgnoreCache && !Parameters.IsPreview
                        && Extraction.Content.CacheEnabled;
                }
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// ExtractionJobBuilder offers a fluent interface to create a new instance of <see cref="ExtractionJob"/>.
    /// </summary>
    public class ExtractionJobBuilder
    {
        #region Fields

        private readonly AuthenticatedEnvironment environment;
        /// <summary>
        /// Names and resources are kept separately: a name alone makes BuildJobAsync load the
        /// resource, while a supplied resource is used as it is.
        /// </summary>
        private ValidPath? extractionName;
        private ValidPath? sourceName;
        private Resource<ValidPath, IConnectionDefinition>? source;
        private Resource<ValidPath, Extraction>? extraction;
        private ValidPath? destinationName;
        private IR3Connection? connection;
        private IODataConnection? odataConnection;
        private RunParameters.ParameterContext? parameters;

        private bool isPreview;
        private bool ignoreCache;
        private bool diagnostic;
        private bool forceUseCache;
        /// <summary>
        /// Defaults to 200 and is copied into the parameters only when the job is built; the value
        /// is not range-checked.
        /// </summary>
        private int previewRowCount = 200;
        #endregion

        public ExtractionJobBuilder(AuthenticatedEnvironment provider)
        {
            environment = provider;
        }

        #region Miscellaneous methods

        /// <summary>
        /// These setters only switch flags on; the builder has no way to turn them off again.
        /// </summary>
        public void SetPreview() => isPreview = true;

        public void SetIgnoreCache() => ignoreCache = true;

        public void SetDiagnosticMode() => diagnostic = true;

        public void WithPreviewRows(int val) => previewRowCount = val;

        public void WithDestinationName(ValidPath name) => destinationName = name;

        public void WithExtractionName(ValidPath name) => extractionName = name;

        public void ForceCache() => forceUseCache = true;
        #endregion

        /// <summary>
        /// Setting the resource also sets its name, so BuildJobAsync skips loading the extraction.
        /// </summary>
        public void WithExtraction(Resource<ValidPath, Extraction> e)
        {
            extractionName = e.Identifier;
            extraction = e;
        }

        public void WithSourceName(ValidPath newSource) => sourceName = newSource;

        public void WithSource(Resource<ValidPath, IConnectionDefinition> s)
        {
            sourceName = s.Identifier;
            source = s;
        }

        public void WithConnection(IR3Connection con) => connection = con;

        public void WithOdataConnection(IODataConnection odataCon) => odataConnection = odataCon;

        public void WithParameters(RunParameters.ParameterContext pc) => parameters = pc;

        /// <summary>
        /// Resolution order matters: the extraction must be known before the source and
        /// destination, because both fall back to values stored in it. Throws
        /// InvalidOperationException when no extraction name or no source name can be determined.
        /// </summary>
        public async Task<ExtractionJob> BuildJobAsync(CancellationToken cancellationToken)
        {
            if (extractionName is null)
            {
                throw new InvalidOperationException("Cannot build an extraction job without an extraction.");
            }

            if (extraction is null)
            {
                var e = await environment.LoadExtractionAsync(extractionName, cancellationToken);
                extraction = extractionName.WithContent(e);
                // A source name that was set explicitly takes precedence; the extraction's source
                // fills it only when none was set.
                sourceName ??= e.Source;
            }

            if (sourceName is null)
            {
                throw new InvalidOperationException("Cannot build an extraction job without a source.");
            }

            if (source is null)
            {
                switch (extraction.Value.Content.Type)
                {
                    case ExtractionType.Metadata20 or ExtractionType.Metadata40:
                        // The OData family is not part of this build.
                        throw new NotSupportedException($"Extraction type {extraction.Value.Content.Type} is not available.");
                    default:
                        // Every type other than the two metadata types is loaded as an R3
                        // connection definition.
                        var sapCon = await environment.LoadSourceAsync<R3ConnectionDefinition>(sourceName, cancellationToken);
                        source = sourceName.WithContent<ValidPath, IConnectionDefinition>(sapCon);
                        break;
                }
            }

            var defaultDestinationName = extraction.Value.Content.Destination;
            // The default destination is loaded even when another destination was requested,
            // because its DestinationInfo type is needed for the comparison below.
            IDestinationDefinition defaultDestination = await environment.LoadDestinationAsync(defaultDestinationName, cancellationToken);

            bool loadDestinationSettings;
            Resource<ValidPath, IDestinationDefinition> destination;
            if (destinationName is null || destinationName.Equals(defaultDestinationName))
            {
                loadDestinationSettings = true;
                destination = defaultDestinationName.WithContent(defaultDestination);
            }
            else
            {
                destination = destinationName.WithContent(await environment.LoadDestinationAsync(destinationName, cancellationToken));
                // Settings are reused only when the chosen destination's DestinationInfo has the
                // same runtime type as the default one; a different kind of destination gets
                // false.
                loadDestinationSettings = destination.Content.DestinationInfo.GetType() == defaultDestination.DestinationInfo.GetType();
            }

            // A supplied ParameterContext is changed in place, and its four values are overwritten
            // with the builder's. For example, a context that already has IsPreview true becomes
            // false unless SetPreview was called.
            var p = parameters ?? new RunParameters.ParameterContext();
            p.IsDiagnostic = diagnostic;
            p.IsPreview = isPreview;
            p.IgnoreCache = ignoreCache;
            p.PreviewRowCount = previewRowCount;

            return new ExtractionJob(extraction.Value, source.Value, p, destination, loadDestinationSettings, connection, odataConnection, forceUseCache);
        }

        /// <summary>
        /// Checks read privilege on the extraction, then on the source, and stops after the first
        /// refusal. With neither name set it returns true. The source is checked only if its name
        /// is known now, because the extraction's default source is filled in only during
        /// BuildJobAsync.
        /// </summary>
        public async Task<bool> WithAccessControlAsync(AccessControl ac, CancellationToken cancellationToken)
        {
            var ok = true;
            if (extractionName is not null)
            {
                ok = await ac.HasServerAndItemPrivilegeAsync(Privilege.Read, extractionName, environment.Extractions().Permissions(), cancellationToken) is not Privilege.None;
            }

            if (ok && sourceName is not null)
            {
                ok = await ac.HasServerAndItemPrivilegeAsync(Privilege.Read, sourceName, environment.Connections().Permissions(), cancellationToken) is not Privilege.None;
            }

            return ok;
        }
    }
}
