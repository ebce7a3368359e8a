/*
 * Checks a user name and password against a UserCredentialStore built from the given path mapping
 * and logger, and turns the store's yes or no into an AuthorizationResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Persistence.Core;

namespace Wellano.Web.Authentication;

public class BasicAuthentication
{
    private readonly ICustomAuthentication userStore;
    private readonly LoggerBase logger;

    public BasicAuthentication(PathMapping<ValidPath> pathMapping,
        LoggerBase logger)
    {
        this.logger = logger;
        this.userStore = new UserCredentialStore(logger, pathMapping);
    }

    public async Task<AuthorizationResult> AuthenticateAsync(string userName, string password,
        CancellationToken cancellationToken)
    {
        try
        {
            bool verify = await this.userStore.TryAuthenticateCustomAsync(userName, password, cancellationToken);
            // A failed check yields InvalidCredentials with an empty scheme list, so this result
            // names no scheme for the client to retry with.
            var result = verify ? AuthorizationResult.Success : new AuthorizationResult(AuthenticationState.InvalidCredentials, []);
            return result;
        }
        catch (Exception e)
        {
            // Only the message is logged, then the exception is rethrown unchanged; it is not
            // turned into an Error result here.
            logger.WithSource(nameof(BasicAuthentication)).Err($"{e.Message}");
            throw;
        }
    }
}
