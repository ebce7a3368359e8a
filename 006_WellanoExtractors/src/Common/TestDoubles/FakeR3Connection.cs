/*
 * A scripted connection for tests. Each Execute takes the first queued handler and runs it on the
 * function, so handlers must be added in the order the calls happen. Open and Close run optional
 * callbacks before updating IsOpen. CreateFunction always throws NotSupportedException, so
 * functions have to be built elsewhere.
 */
using ERPConnect;
using System;
using System.Collections.Generic;

namespace Wellano.Extractors.Common.TestDoubles;

public class FakeR3Connection : IR3Connection
{
    public bool IsOpen { get; set; } = true;
    public string Language { get; set; } = "EN";
    public ClientProtocol Protocol => ClientProtocol.NetworkRFC;
    public bool IsUnicode => true;
    public string ReadTableFunctionName { get; set; } = string.Empty;
    public string PartnerRelease => "1337";
    public SAPEncodingInfo SAPEncodingInfo => SAPEncodingInfo.UTF16LittleEndian;
    public string Codepage => "4103";
    public SNCSettings SNCSettings { get; set; } = new SNCSettings();
    public string LogDir { get; set; } = string.Empty;
    public bool Logging { get; set; }

    public List<Action<RFCFunction>> Handlers { get; } = new();

    public Action? OpenAction { get; set; }
    public Action? CloseAction { get; set; }

    public void Dispose()
    {
    }

    public void Open()
    {
        OpenAction?.Invoke();
        IsOpen = true;
    }

    public void Close()
    {
        CloseAction?.Invoke();
        IsOpen = false;
    }

    public RFCFunction CreateFunction(string name)
    {
        throw new NotSupportedException();
    }

    public void Execute(RFCFunction function)
    {
        // An Execute with no handler left throws ArgumentOutOfRangeException from the list index.
        var action = Handlers[0];
        // The handler is removed before it runs, so one that throws is still used up.
        Handlers.RemoveAt(0);
        action(function);
    }
}
