using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Net;

/// <summary>
/// Counts running work; <see cref="WaitForZeroAsync"/> completes once the count has dropped to zero.
/// </summary>
public sealed class AsyncCountdown
{
	private readonly TaskCompletionSource zero = new(TaskCreationOptions.RunContinuationsAsynchronously);
	private int count;

	public AsyncCountdown(int initialCount)
	{
		count = initialCount;
		if (0 >= initialCount) zero.TrySetResult();
	}

	public void Increment() => Interlocked.Increment(ref count);

	public void Decrement()
	{
		if (0 == Interlocked.Decrement(ref count)) zero.TrySetResult();
	}

	public Task WaitForZeroAsync() => zero.Task;
}
