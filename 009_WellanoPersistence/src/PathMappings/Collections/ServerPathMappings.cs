using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.PathMappings.Collections
{
	public readonly struct ServerPathMappings
	{
		public string                        Name          { get; }
		public string                        General       { get; }
		public string                        Permission    { get; }
		
		/// <summary>
		/// Worker and listener logs are separate timestamped file sets.
		/// </summary>
		public TimestampFilePathMapping LogsWorker { get; }
		public TimestampFilePathMapping LogsListener { get; }

		public UserPathMapping               Users         { get; }
	}
}
