/*
 * Factory that hands each accepted stream to a new WebSocketServer sharing one application context
 * and logger. Building over channels is unsupported, as SupportsChannels reports.
 */
namespace Wellano.Web.WebSockets
{
    using System;

    using Wellano.Logging;

    using ValbetiaStream = System.IO.Stream;

    public class WebSocketServerBuilder : IServerBuilder
    {
        private readonly IWebSocketAppContext appContext;

        private readonly ILog logger;

        /// <summary>
        /// Returns false because Build&lt;TIo&gt; below throws NotSupportedException; only the
        /// stream overload produces a server.
        /// </summary>
        public Boolean SupportsChannels() => false;

        public WebSocketServerBuilder(IWebSocketAppContext appContext, ILog logger)
        {
            this.appContext = appContext;

            this.logger = logger;
        }

        public IServer Build(ValbetiaStream s)
        {
            return new WebSocketServer(s, this.appContext, this.logger);
        }

        public IServer Build<TIo>(TIo io) where TIo : Wellano.Io.IChannel => throw new NotSupportedException();
    }
}
