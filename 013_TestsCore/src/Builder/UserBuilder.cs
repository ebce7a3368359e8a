using System;
using System.Collections.Generic;

using Wellano.Persistence;


namespace Tests.Core.Builder
{
    /// <summary>
    /// Fluent builder for constructing a test user and associated
    /// credentials.
    ///
    /// This is a DSL for your tests: you build the whole user
    /// in a readable, chainable way without touching the actual
    /// stores.  At the end you call <see cref="Build"/> to produce
    /// an immutable <see cref="TestUserInfo"/> which can later be
    /// seeded into your stores.
    /// </summary>
    public class UserBuilder
    {
        private readonly string name;
        private readonly List<string> groups = new List<string>();

        private Action<UserCredentials> credentialLoader;
        private Action<User> generalLoader;

        private bool isLocked;
        /// <summary>
        /// Login succeeds unless LoginError is called.
        /// </summary>
        private bool successfulLogin = true;
        /// <summary>
        /// Create a builder for a new user.
        /// </summary>
        /// <param name="name">Login name that will be assigned to the
        /// resulting user.</param>
        public UserBuilder(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Provide a custom initializer that can inspect or modify the
        /// <see cref="User"/>.
        /// </summary>
        public UserBuilder WithGeneral(Action<User> load)
        {
            generalLoader = load;
            return this;
        }

        /// <summary>
        /// Provide a custom initializer for the associated
        /// <see cref="UserCredentials"/> object.
        /// </summary>
        /// <param name="load">Action to configure credentials.</param>
        public UserBuilder WithCredentials(Action<UserCredentials> load)
        {
            credentialLoader = load;
            return this;
        }

        /// <summary>
        /// Loaders that leave the user and its credentials as created, where none was set.
        /// </summary>
        public UserBuilder Default()
        {
            generalLoader ??= TestEnvironmentHelper.DefaultLoader;
            credentialLoader ??= TestEnvironmentHelper.DefaultLoader;
            return this;
        }

        /// <summary>
        /// Mark the resulting user as locked/disabled.
        /// </summary>
        public UserBuilder Locked()
        {
            isLocked = true;
            return this;
        }

        /// <summary>
        /// Indicate that the user's login will succeed.
        /// </summary>
        public UserBuilder LoginSuccess()
        {
            successfulLogin = true;
            return this;
        }

        /// <summary>
        /// Indicate that the user's login will fail.
        /// </summary>
        public UserBuilder LoginError()
        {
            successfulLogin = false;
            return this;
        }

        /// <summary>
        /// Add a single group membership.
        /// </summary>
        public UserBuilder WithGroup(string g)
        {
            // Duplicates are kept; the same group added twice appears twice.
            groups.Add(g);
            return this;
        }

        /// <summary>
        /// Add multiple group memberships.
        /// </summary>
        public UserBuilder WithGroups(IEnumerable<string> g)
        {
            // Throws if g is null, because AddRange needs a sequence.
            groups.AddRange(g);
            return this;
        }

        /// <summary>
        /// Create the final <see cref="TestUserInfo"/> using the builder
        /// configuration.
        /// </summary>
        public TestUserInfo Build()
        {
            // Copies the groups into a new array, so later calls on the builder do not change a
            // user that is already built. The loaders may be null when they were never set.
            return new TestUserInfo([.. groups], name, isLocked,
                                    credentialLoader, generalLoader,
                                    successfulLogin);
        }
    }

    /// <summary>
    /// Immutable snapshot of the data that will be inserted into the
    /// various user stores.  Returned from
    /// <see cref="UserBuilder.Build"/>.
    /// </summary>
    public readonly struct TestUserInfo
    {
        /// <summary>List of group names the user belongs to.</summary>
        public string[] Groups { get; }
        /// <summary>Login name of the user.</summary>
        public string Name { get; }
        /// <summary>Whether the account is locked/disabled.</summary>
        public bool IsLocked { get; }
        /// <summary>
        /// Whether the configured credentials should result in a
        /// successful login.
        /// </summary>
        public bool SuccessfulLogin { get; }
        /// <summary>
        /// Lambda used to populate <see cref="UserCredentials"/>
        /// objects.
        /// </summary>
        public Action<UserCredentials> CredentialLoader { get; }
        /// <summary>
        /// Lambda used to populate <see cref="User"/> instances.
        /// </summary>
        public Action<User> GeneralLoader { get; }

        public TestUserInfo(string[] groups, string name, bool isLocked,
                            Action<UserCredentials> credentialLoader,
                            Action<User> generalLoader,
                            bool successfulLogin)
        {
            Groups = groups;
            Name = name;
            IsLocked = isLocked;
            CredentialLoader = credentialLoader;
            GeneralLoader = generalLoader;
            SuccessfulLogin = successfulLogin;
        }
    }

    /// <summary>
    /// Convenience bundle that holds both the general user store
    /// and the credential store.
    /// </summary>
    public readonly struct UserStores
    {
        public ConfigurableTestStore<User> General { get; }
        public ConfigurableUserCredentialStore Credentials { get; }

        public UserStores(ConfigurableTestStore<User> general,
                          ConfigurableUserCredentialStore credentials)
        {
            General = general;
            Credentials = credentials;
        }
    }
}
