/*
 * Runs an action, or awaits a task, and swallows any exception it raises, including one thrown
 * while awaiting.
 */
using System;
using System.Threading.Tasks;

namespace Wellano.SyntacticSugar
{
	public static class ExceptionHandling
	{
		public static void InvokeIgnoreExceptions(Action a)
		{
			try
			{
				a();
			}
			catch
			{ }
		}
		public static async Task InvokeIgnoreExceptionsAsync(Func<Task> f)
		{
			try
			{
				await f();
			}
			catch
			{ }
		}
	}
}
