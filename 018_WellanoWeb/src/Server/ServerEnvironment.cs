/*
 * Bundles the server stores, statistics store, user persistence and log given to the constructor,
 * and hands each back unchanged through the IServerEnvironment accessors. Being a readonly struct,
 * copies share the same store and log references.
 */
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.Stores;
using Wellano.Runtime.Core;

namespace Wellano.Web.Server
{
 
    public readonly struct ServerEnvironment : IServerEnvironment<WebGeneralSettings>
    {
        private readonly IServerStores<WebGeneralSettings> server;
        private readonly IStatisticsStore statistics;
        private readonly UserPersistence users;
        private readonly ILog log;

        public ServerEnvironment(IServerStores<WebGeneralSettings> server, 
            IStatisticsStore statistics, 
            UserPersistence users, 
            ILog log)
        {
            this.server = server;
            this.statistics = statistics;
            this.users = users;
            this.log = log;
        }

        public IUserStores Users()
        {
            return users;
        }

        public IServerStores<WebGeneralSettings> Server()
        {
            return server;
        }

        public IStatisticsStore Statistics()
        {
            return statistics;
        }

        public ILog Log()
        {
            return log;
        }

        /// <summary>
        /// Calls into the server stores on every read instead of keeping its own reference, and
        /// General below does the same.
        /// </summary>
        public IStore<Permission> Permissions => server.Permission();

        public IStore<WebGeneralSettings> General => server.General();

        /// <summary>
        /// The same UserPersistence object that Users() returns, seen through its
        /// custom-authentication interface.
        /// </summary>
        public ICustomAuthentication Credentials => users;
    }
}
