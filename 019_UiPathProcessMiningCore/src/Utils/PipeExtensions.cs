namespace UiPath.ProcessMining.Core.Utils;

/// <summary>
/// Passes a value on to a function, so a chain of calls can end in a constructor or a lambda.
/// </summary>
public static class PipeExtensions
{
    public static TResult Pipe<T, TResult>(this T value, Func<T, TResult> func) => func(value);
}
