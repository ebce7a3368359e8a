/*
 * Base for wrappers around one ABAP function call. A constructor either takes a ready RFCFunction
 * or asks the connection to create one by name. Execute and ExecuteAsync then run it through the
 * function's own connection. HasBeenExecuted enforces the order: EnsureHasNotBeenExecuted blocks a
 * second run, and EnsureHasBeenExecuted lets derived classes refuse to read results before the
 * run. Logging goes to an optional logger tagged with the concrete type's name.
 */
using ERPConnect;
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Common.RfcWrappers;

public abstract class RfcWrapperBase
{
    /// <summary>
    /// Null when no logger was given, in which case Log does nothing.
    /// </summary>
    private readonly LogWithSource? logger;
    /// <summary>
    /// Set only after a run returns without throwing, and nothing in this class resets it.
    /// </summary>
    public bool HasBeenExecuted { get; protected set; }

    /// <summary>
    ///     Gets the name of the ABAP function module that is called remotely.
    /// </summary>
    /// <remarks>
    ///     This is not always equal to <see cref="RFCFunction.Name" /> which can be xml when replaying.
    /// </remarks>
    public string? InternalRfcFunctionName => RfcFunction?.Name;

    public virtual void Execute()
    {
        EnsureHasNotBeenExecuted();
        RfcFunction.Connection.Execute(RfcFunction);
        // A call that throws leaves the flag false, so the wrapper can be run again.
        HasBeenExecuted = true;
    }

    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        EnsureHasNotBeenExecuted();
        // The blocking call runs on a thread-pool thread. The token only stops it from starting;
        // if it is cancelled first, the await throws and HasBeenExecuted stays false.
        await Task.Run(() =>
        {
            RfcFunction.Connection.Execute(RfcFunction);
        }, cancellationToken);
        HasBeenExecuted = true;
    }

    #region Protected

    /// <summary>
    /// Both constructors set it; a derived class may replace it.
    /// </summary>
    protected RFCFunction RfcFunction { get; set; }

    protected RfcWrapperBase(in RFCFunction rfcFunction, in IR3Connection? connection = null, in ILog? logger = null)
    {
        if (string.IsNullOrEmpty(rfcFunction.Name))
        {
            throw new ArgumentNullOrEmptyException(nameof(rfcFunction.Name));
        }

        // The tag is the runtime type name, so log lines from a subclass carry the subclass's
        // name.
        this.logger = logger?.WithSource(GetType().Name);
        RfcFunction = rfcFunction;
        // A connection already on the function is kept. The connection argument is used only when
        // the function has none, and it may then be null.
        if (rfcFunction.Connection == null)
        {
            rfcFunction.Connection = connection!;
        }
    }

    protected RfcWrapperBase(in IR3Connection connection, in string functionName, in ILog? logger = null)
    {
        if (connection == null)
        {
            throw new ArgumentNullException(nameof(connection));
        }

        if (string.IsNullOrEmpty(functionName))
        {
            throw new ArgumentNullOrEmptyException(nameof(functionName));
        }

        this.logger = logger != null ? new LogWithSource(logger, GetType().Name) : null;
        RfcFunction = connection.CreateFunction(functionName);
    }

    protected void EnsureHasBeenExecuted()
    {
        if (!HasBeenExecuted)
        {
            throw new InvalidOperationException("The RFCFunction has not yet been executed.");
        }
    }

    protected void EnsureHasNotBeenExecuted()
    {
        if (HasBeenExecuted)
        {
            throw new InvalidOperationException("Function has already been executed.");
        }
    }

    /// <summary>
    /// The connection's flag wins when a connection is given; isUnicode is only the fallback for a
    /// null connection.
    /// </summary>
    protected static bool IsUnicode(in IR3Connection? connection, in bool isUnicode)
    {
        return connection?.IsUnicode ?? isUnicode;
    }

    protected void Log(FormattableString message)
    {
        // Messages without a level are logged at Debug.
        Log(message, LogLevel.Debug);
    }

    protected void Log(FormattableString message, LogLevel level)
    {
        logger?.Log(ref level, ref message);
    }

    private static object ObjectFromFromRfcType(in RFCTYPE parameterType)
    {
        if (RfcTypeIsRepresentedByInt32(in parameterType))
        {
            return 0;
        }

        if (RfcTypeIsRepresentedByAnArray(in parameterType))
        {
            return Array.Empty<byte>();
        }

        // BCD - binary-coded decimal, represented as String
        return string.Empty;
    }

    private static bool RfcTypeIsRepresentedByAnArray(in RFCTYPE parameterType)
    {
        return parameterType is RFCTYPE.BYTE
            or RFCTYPE.XSTRING;
    }

    private static bool RfcTypeIsRepresentedByInt32(in RFCTYPE parameterType)
    {
        return parameterType is RFCTYPE.FLOAT
            or RFCTYPE.INT
            or RFCTYPE.INT2
            or RFCTYPE.INT1
            or RFCTYPE.DECF16
            or RFCTYPE.DECF34
            or RFCTYPE.INT8
            or RFCTYPE.UTCLONG;
    }
    #endregion
}
