/*
 * Immutable pair of user name and password, both required at initialization.
 */
namespace Wellano.Extractors.Common
{
    public readonly struct BasicCredential
    {
        public required string UserName { get; init; }
        public required string Password { get; init; }
    }
}
