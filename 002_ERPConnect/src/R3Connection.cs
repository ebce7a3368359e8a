/*
 * Connects to an SAP system through the classic RFC library and runs function modules over that
 * link. Open checks the licence, builds the logon string from the settings, gets a native handle
 * and reads the partner's release and codepage; the codepage sets the text encoding that Execute
 * and callbacks use. The handle is the state all members share: nonzero means open, and Close
 * resets it to 0. CreateFunction reads its interface through Execute, so Open must come before
 * either. Execute sends the call, then keeps receiving and serving callbacks until the module
 * returns or fails.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ERPConnect.Classic;

namespace ERPConnect
{
    /// <summary>
    /// A connection to an SAP system through the classic RFC library (librfc32). Open requires a
    /// valid licence (see <see cref="LIC"/>).
    /// </summary>
    public sealed class R3Connection : IR3Connection
    {
        /// <summary>
        /// Native handle from RfcOpenEx. 0 means closed, which IsOpen, Close and Execute rely on,
        /// and Clone resets it so a copy never shares a live connection.
        /// </summary>
        private uint handle;

        public string Host { get; set; } = string.Empty;

        public int SystemNumber { get; set; }

        public bool UsesLoadBalancing { get; set; }

        public string MessageServer { get; set; } = string.Empty;

        public string LogonGroup { get; set; } = string.Empty;

        public string SID { get; set; } = string.Empty;

        public bool UsesWebSocket { get; set; }

        public string WebSocketHost { get; set; } = string.Empty;

        public ushort WebSocketPort { get; set; }

        public TlsSettings TlsSettings { get; set; } = new();

        public string Client { get; set; } = string.Empty;

        public string Language { get; set; } = "EN";

        public string UserName { get; set; } = string.Empty;

        public string AliasUser { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public string LogonTicket { get; set; } = string.Empty;

        public bool UseGui { get; set; }

        /// <summary>
        /// Only the classic library is bound here; the protocol is kept as configured.
        /// </summary>
        public ClientProtocol Protocol { get; set; } = ClientProtocol.RFC;

        public SNCSettings SNCSettings { get; set; } = new();

        public string LogDir { get; set; } = string.Empty;

        public bool Logging { get; set; }

        public string ReadTableFunctionName { get; set; } = "RFC_READ_TABLE";

        public bool IsOpen => handle != 0;

        public string PartnerRelease { get; private set; } = string.Empty;

        public string KernelRelease { get; private set; } = string.Empty;

        public string Codepage { get; private set; } = string.Empty;

        /// <summary>
        /// Stays the default until Open replaces it from the partner's codepage. Execute takes its
        /// text encoding from here.
        /// </summary>
        public SAPEncodingInfo SAPEncodingInfo { get; private set; } = SAPEncodingInfo.DefaultLittleEndian;

        public bool IsUnicode => SAPEncodingInfo.IsUnicode;

        /// <summary>
        /// A closed copy with the same settings.
        /// </summary>
        public R3Connection Clone()
        {
            // MemberwiseClone copies every field as it stands. SNCSettings is replaced by its own
            // clone so that changing it on one connection leaves the other alone.
            var copy = (R3Connection)MemberwiseClone();
            copy.handle = 0;
            copy.SNCSettings = SNCSettings.Clone();
            return copy;
        }

        /// <exception cref="ERPException">No valid licence, or the system cannot be reached.</exception>
        public void Open()
        {
            // The licence is checked on every call, before the early return for an open
            // connection.
            LIC.IsValid();
            // Opening an open connection keeps its handle and does nothing more.
            if (IsOpen)
            {
                return;
            }

            // The native call fills this on failure, and its message ends up in the exception
            // text.
            var error = new RFC_ERROR_INFO_EX();
            uint newHandle;
            try
            {
                newHandle = NativeMethods.RfcOpenEx(ConnectString(), ref error);
            }
            catch (DllNotFoundException e)
            {
                // Thrown when the native library cannot be loaded. The message is picked by
                // process bitness and names the application's base directory.
                throw new ERPException(string.Format(Environment.Is64BitProcess ? Messages.InstallLibrfc32x64 : Messages.InstallLibrfc32x86, AppContext.BaseDirectory), e);
            }

            if (newHandle == 0)
            {
                // A 0 handle means failure. The message names the message server under load
                // balancing, otherwise the host.
                throw new ERPException(string.Format(Messages.Unabletoopenconnectionto_0, UsesLoadBalancing ? MessageServer : Host) + ": " + error.message);
            }

            // The handle is stored before the attributes are read so that Close in the failure
            // branch can release it.
            handle = newHandle;
            var attributes = new RFC_ATTRIBUTES();
            if (NativeMethods.RfcGetAttributes(handle, ref attributes) != 0)
            {
                Close();
                throw new ERPException(Messages.ErrorwhileretrievinginformationaboutRFCconnection);
            }

            // Missing attributes become empty strings rather than null.
            PartnerRelease = attributes.partner_rel ?? string.Empty;
            KernelRelease = attributes.kernel_rel ?? string.Empty;
            Codepage = attributes.partner_codepage ?? string.Empty;
            // The second argument is true on big-endian machines.
            SAPEncodingInfo = SAPEncodingInfo.FromSapCodepage(Codepage, !BitConverter.IsLittleEndian);
        }

        /// <summary>
        /// The logon string of RfcOpenEx: application server or message server, logon data, SNC
        /// and trace settings.
        /// </summary>
        internal string ConnectString()
        {
            // TYPE=3 always comes first, and each further setting is appended as " KEY=value".
            var text = new StringBuilder("TYPE=3");
            void Add(string key, string value)
            {
                // Null or empty settings are left out of the string, not sent as empty values.
                if (!string.IsNullOrEmpty(value))
                {
                    // Values that contain a space are quoted: LogonGroup "SPACE GROUP" gives
                    // GROUP="SPACE GROUP".
                    text.Append(' ').Append(key).Append('=').Append(value.Contains(' ') ? "\"" + value + "\"" : value);
                }
            }

            // Load balancing sends MSHOST, R3NAME and GROUP and ignores Host and SystemNumber;
            // otherwise ASHOST and SYSNR are sent. With Host "srv", SystemNumber 0, Client "100"
            // and the other settings at their defaults, the result is "TYPE=3 ASHOST=srv SYSNR=00
            // CLIENT=100 LANG=EN".
            if (UsesLoadBalancing)
            {
                Add("MSHOST", MessageServer);
                Add("R3NAME", SID);
                Add("GROUP", LogonGroup);
            }
            else
            {
                Add("ASHOST", Host);
                // Two digits: 0 gives "00" and 5 gives "05", so SYSNR is never empty and is always
                // sent.
                Add("SYSNR", SystemNumber.ToString("D2", System.Globalization.CultureInfo.InvariantCulture));
            }

            Add("CLIENT", Client);
            Add("LANG", Language);
            Add("USER", UserName);
            Add("ALIAS_USER", AliasUser);
            Add("PASSWD", Password);
            Add("MYSAPSSO2", LogonTicket);
            // The SNC keys are written only when SNC is enabled.
            if (SNCSettings.Enabled)
            {
                Add("SNC_MODE", "1");
                Add("SNC_PARTNERNAME", SNCSettings.PartnerName);
                Add("SNC_LIB", SNCSettings.LibraryPath);
            }

            if (UseGui)
            {
                Add("USE_SAPGUI", "1");
            }

            // Only the TRACE flag goes into the string; LogDir is not written here.
            if (Logging)
            {
                Add("TRACE", "1");
            }

            return text.ToString();
        }

        public void Close()
        {
            // Closing a closed connection does nothing. Resetting the handle keeps a second Close
            // or Dispose from calling RfcClose again, and Open can open the connection again
            // later.
            if (IsOpen)
            {
                NativeMethods.RfcClose(handle);
                handle = 0;
            }
        }

        public void Dispose() => Close();

        /// <summary>
        /// Creates the function with its interface read from the system.
        /// </summary>
        public RFCFunction CreateFunction(string name)
        {
            // Trailing spaces are trimmed and the name is upper-cased: "bapi_user_get_detail "
            // becomes "BAPI_USER_GET_DETAIL". RetrieveMetadata goes through Execute, so the
            // connection must be open.
            var function = new RFCFunction(this, name.TrimEnd().ToUpperInvariant());
            function.RetrieveMetadata();
            return function;
        }

        /// <summary>
        /// Sends the exports, changing parameters and tables, serves the callbacks the module
        /// makes, and reads back imports, changing parameters and tables.
        /// </summary>
        /// <exception cref="ABAPProgramException">The module raised an exception.</exception>
        /// <exception cref="ABAPRuntimeException">The call ended in a system failure.</exception>
        public unsafe void Execute(RFCFunction function)
        {
            if (!IsOpen)
            {
                // Thrown before any buffer is built.
                throw new ERPException(Messages.ConnectionIsNotValid);
            }

            var encoding = SAPEncodingInfo.GetEncoding();
            // Disposed on every way out of the method, exceptions included. The changing and table
            // buffers built next are passed to the receive call as well, which is how the module's
            // changes come back in them.
            using var call = new ClassicCall(encoding);
            var exports = call.Parameters(function.Exports, true);
            var changing = call.Parameters(function.Changing, true);
            var tables = call.Tables(function.Tables, true);
            // An ASCII name with a terminating zero. fixed pins it for the duration of the native
            // call.
            var name = Encoding.ASCII.GetBytes(function.Name + "\0");
            fixed (byte* functionName = name)
            {
                Check(NativeMethods.RfcCallEx(handle, functionName, exports, changing, tables));
            }

            // The import buffers are built only after the call has gone out.
            var imports = call.Parameters(function.Imports, false);
            // Each RFC_CALL is a callback from the module; once it is served, receiving starts
            // again. The loop ends only on RFC_OK or by throwing.
            while (true)
            {
                var rc = NativeMethods.RfcReceiveEx(handle, imports, changing, tables, out IntPtr exception);
                switch (rc)
                {
                    case RFC_RC.RFC_CALL:
                        ServeCallback(function, encoding);
                        continue;
                    case RFC_RC.RFC_OK:
                        call.ReadParameters(function.Imports, imports);
                        call.ReadParameters(function.Changing, changing);
                        call.ReadTables(function.Tables, tables);
                        return;
                    case RFC_RC.RFC_EXCEPTION:
                        // The pointer holds the name of the ABAP exception; null becomes an empty
                        // name.
                        string key = Marshal.PtrToStringAnsi(exception) ?? string.Empty;
                        throw new ABAPProgramException(key, string.Format(Messages.InternalFunction_0_returned_1, function.Name, key));
                    case RFC_RC.RFC_SYS_EXCEPTION:
                        throw new ABAPRuntimeException(LastError().message);
                    default:
                        // RFC_OK is handled above, so Check throws for every code that reaches
                        // this point.
                        Check(rc);
                        return;
                }
            }
        }

        private unsafe void ServeCallback(RFCFunction function, Encoding encoding)
        {
            var nameBuffer = new byte[31];
            fixed (byte* name = nameBuffer)
            {
                Check(NativeMethods.RfcGetNameEx(handle, name));
            }

            // Trailing zeros and spaces are trimmed before the name is compared, case-sensitively,
            // with the registered callbacks.
            string callbackName = Encoding.ASCII.GetString(nameBuffer).TrimEnd('\0', ' ');
            var callback = function.CallbackFunctions.FirstOrDefault(c => c.Name == callbackName);
            if (callback == null)
            {
                // An unknown callback raises FUNCTION_NOT_FOUND in the module, and the loop in
                // Execute goes on receiving.
                NativeMethods.RfcRaise(handle, "FUNCTION_NOT_FOUND");
                return;
            }

            // A separate call context, disposed once the reply has been sent.
            using var call = new ClassicCall(encoding);
            var received = call.Parameters(callback.Imports, false);
            var tables = call.Tables(callback.Tables, false);
            // The received data is copied into the callback's Imports and Tables before its
            // handler runs.
            Check(NativeMethods.RfcGetData(handle, received, tables));
            call.ReadParameters(callback.Imports, received);
            call.ReadTables(callback.Tables, tables);
            callback.Execute();
            // Sends back the exports and the tables as the handler left them. Execute then
            // receives again.
            Check(NativeMethods.RfcSendData(handle, call.Parameters(callback.Exports, true), call.Tables(callback.Tables, true)));
        }

        private void Check(RFC_RC rc)
        {
            if (rc != RFC_RC.RFC_OK)
            {
                // Any code other than RFC_OK becomes an ERPException carrying the code and the
                // library's last error text.
                throw new ERPException(string.Format(Messages.Systemfailureduringcall, rc, LastError().message));
            }
        }

        private static RFC_ERROR_INFO_EX LastError()
        {
            // A fresh record, filled by the library with its last error.
            var error = new RFC_ERROR_INFO_EX();
            NativeMethods.RfcLastErrorEx(ref error);
            return error;
        }
    }
}
