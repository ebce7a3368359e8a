/*
 * A connection that does nothing: Open, Close and Dispose are empty, CreateFunction returns null,
 * and Execute just calls the function's own Execute. The get-only properties keep their defaults,
 * false or null. The four methods other than Dispose are virtual, so a test subclass can override
 * only what it needs.
 */
#pragma warning disable CA1822

using ERPConnect;

namespace Wellano.Extractors.Common.TestDoubles;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Maintained for future use")]
public class DummyR3Connection : IR3Connection
{
    public bool IsOpen { get; }
    public string Language { get; }
    public ClientProtocol Protocol { get; }
    public bool IsUnicode { get; }
    public string ReadTableFunctionName { get; set; }
    public SAPEncodingInfo SAPEncodingInfo { get; }
    public string Codepage { get; }
    public string PartnerRelease { get; }
    public SNCSettings SNCSettings { get; set; }
    public string LogDir { get; set; }
    public bool Logging { get; set; }

    public virtual void Open()
    {
    }

    public virtual void Close()
    {
    }

    public virtual RFCFunction CreateFunction(string name)
    {
        return null!;
    }

    public virtual void Execute(RFCFunction function)
    {
        function.Execute();
    }

    public void Dispose()
    {
    }
}
