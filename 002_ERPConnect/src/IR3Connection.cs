using System;

namespace ERPConnect
{
    /// <summary>
    /// A connection to an SAP system that creates and runs remote function calls.
    /// </summary>
    public interface IR3Connection : IDisposable
    {
        bool IsOpen { get; }

        string Language { get; }

        ClientProtocol Protocol { get; }

        bool IsUnicode { get; }

        string PartnerRelease { get; }

        string ReadTableFunctionName { get; set; }

        SAPEncodingInfo SAPEncodingInfo { get; }

        string Codepage { get; }

        SNCSettings SNCSettings { get; set; }

        string LogDir { get; set; }

        bool Logging { get; set; }

        void Open();

        void Close();

        RFCFunction CreateFunction(string name);

        void Execute(RFCFunction function);
    }
}
