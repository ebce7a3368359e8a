namespace Wellano.Logging
{
	/// <summary>
	/// The level of a log entry. Each value is the character code that LogEntry writes and parses,
	/// so only the four letters D, E, I and W reach a log file. The other names are the aliases
	/// callers use and map onto those four.
	/// </summary>
	public enum LogLevel : ushort
	{
		Debug = 'D',
		Error = 'E',
		Info = 'I',
		Warning = 'W',

		Dbg = Debug,
		Trace = Debug,
		Verbose = Debug,
		FilteringDetail = Debug,
		Err = Error,
		Inf = Info,
		INFORM = Info,
		Protocol = Info,
		Wrn = Warning,
	}
}
