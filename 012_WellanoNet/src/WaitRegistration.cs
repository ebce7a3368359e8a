using System;
using System.Threading;

namespace Wellano.Net;

/// <summary>
/// Runs a callback once when a wait handle is signalled, until disposed.
/// </summary>
public readonly struct WaitRegistration : IDisposable
{
	private readonly RegisteredWaitHandle registration;

	private WaitRegistration(RegisteredWaitHandle registration) => this.registration = registration;

	public static WaitRegistration Add(ref WaitHandle waitHandle, Action callback) =>
		new(ThreadPool.RegisterWaitForSingleObject(waitHandle, (_, _) => callback(), null, Timeout.Infinite, executeOnlyOnce: true));

	public void Dispose() => registration?.Unregister(null);
}
