namespace Wellano.Persistence.PathMappings.Collections
{
	/// <summary>
	/// The paths of one server, seen by its name.
	/// </summary>
	public interface IServerPathMappings
	{
		string ServerName { get; }
	}
}
