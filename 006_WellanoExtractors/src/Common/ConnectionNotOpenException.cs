/*
 * Exception thrown when an operation needs an open connection but finds it closed.
 */
using System;

namespace Wellano.Extractors.Common
{
	public class ConnectionNotOpenException: Exception
	{
		public ConnectionNotOpenException()
			: base("Connection expected to be open but is closed.")
		{
		}
	}
}
