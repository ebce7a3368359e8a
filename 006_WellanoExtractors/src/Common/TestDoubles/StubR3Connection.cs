/*
 * A configurable connection. Most settings are settable properties with fixed defaults, and
 * PartnerRelease is fixed. Open, Close and Dispose do nothing. CreateFunction returns
 * FunctionToReturnUponCreateFunction whatever the name, and Execute calls the function's own
 * Execute.
 */
#pragma warning disable CA1822

using ERPConnect;

namespace Wellano.Extractors.Common.TestDoubles;

public class StubR3Connection : IR3Connection
{
    public bool IsOpen { get; set; } = true;
    public string Language { get; set; } = "EN";
    public ClientProtocol Protocol { get; set; } = ClientProtocol.NetworkRFC;
    public bool IsUnicode { get; set; } = true;
    public string ReadTableFunctionName { get; set; } = "RFC_READ_TABLE";
    public string PartnerRelease => "750";
    public SAPEncodingInfo SAPEncodingInfo { get; set; } = SAPEncodingInfo.DefaultLittleEndian;
    public string Codepage { get; set; } = "4102";
    public SNCSettings SNCSettings { get; set; } = null!;
    public string LogDir { get; set; } = null!;
    public bool Logging { get; set; }

    /// <summary>
    /// Null until a test sets it, and until then CreateFunction returns null.
    /// </summary>
    public RFCFunction FunctionToReturnUponCreateFunction { get; set; } = null!;

    public void Open()
    {
    }

    public void Close()
    {
    }

    public virtual RFCFunction CreateFunction(string name)
    {
        return FunctionToReturnUponCreateFunction;
    }

    public virtual void Execute(RFCFunction function)
    {
        function.Execute();
    }

    public void Dispose()
    {
    }
}
