using System;
using System.Runtime.InteropServices;

namespace ERPConnect.Classic
{
    /// <summary>
    /// Contains the Interop methods exported by librfc32.dll and the kernel32 helpers used with them
    /// </summary>
    internal static class NativeMethods
    {
        #region OS Stuff

        /// <summary>
        /// Native API, used to determine lengths of strings in unmanaged code
        /// </summary>
        /// <param name="lpString">Pointer to an unmanaged string</param>
        /// <returns>Length of the given unmanged string</returns>
        [DllImport("kernel32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int lstrlen(IntPtr lpString);

        /// <summary>
        /// Native API to fill a block of unmanaged memory with zeros
        /// </summary>
        [DllImport("kernel32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern void RtlZeroMemory(IntPtr destination, uint length);

        #endregion

        #region RFC Exception Methods

        /// <summary>
        /// Raises an exception to the calling backend
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="exception">Exception Text</param>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcRaise(
            [In, MarshalAs(UnmanagedType.U4)]uint handle,
            [In, MarshalAs(UnmanagedType.LPStr)]string exception);

        /// <summary>
        /// Extended method of "RfcLastError"
        /// </summary>
        /// <param name="errorInfo">Containing data same as in "RFC_ERROR_INFO" followed by a message with a maximum length of 512 byte </param>
        /// <returns>Error Group</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.I4)]
        extern internal static int RfcLastErrorEx(
            [In,Out,MarshalAs(UnmanagedType.Struct)]ref RFC_ERROR_INFO_EX errorInfo);

        /// <summary>
        /// Abortes the current backend call
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="exception">Error Text</param>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcAbort(
            [In,MarshalAs(UnmanagedType.U4)]uint handle, [In, MarshalAs(UnmanagedType.LPStr)]string exception);

        #endregion

        #region Basic Stuff

        /// <summary>
        /// Method must be called at the beginning of a process, before any other RFC Call.
        /// </summary>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        internal static extern void RfcInit();

        /// <summary>
        /// Get SAP Library patch level
        /// </summary>
        /// <param name="pSapRelease">pSapRelease3.1H...6.40= release in ASCII  3.1H = 31H,  6.20= 64H, 4.0B= 66H, 4.70=72H</param>
        /// <param name="pPatchLevel">PatchLevel in Integer</param>
        /// <param name="pPatchNumber">unused</param>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        internal static extern void RfcGetPatchLevel(
            [In,Out,MarshalAs(UnmanagedType.I4)]ref int pSapRelease,
            [In,Out,MarshalAs(UnmanagedType.I4)]ref int pPatchLevel,
            [In,Out,MarshalAs(UnmanagedType.I4)]ref int pPatchNumber);

        /// <summary>
        /// Method resets the directory in which traces for the current RFC program are written.
        /// It affects only on current program.
        /// </summary>
        /// <param name="newTraceDirectory">NewTraceDirectory  must be a valid, nonempty path</param>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcResetTraceDir(
            [In, MarshalAs(UnmanagedType.LPStr)]string newTraceDirectory);

        /// <summary>
        /// It is called by SAPlogon to give permission to start RFC program with specified program ID.
        /// ( That way the RFC library prevents anyone from starting a program that was not installed )
        /// </summary>
        /// <param name="pnameList">List of valid program names</param>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcAllowStartProgram(
            [In, MarshalAs(UnmanagedType.LPStr)]string pnameList);

        #endregion

        #region Client API
        
        /// <summary>
        /// It is used for special cases in which RFC starts an RFC client program : 
        /// RFC closes the IPC server  and calls SAPlogon to emulate the R/3 start.
        /// SAPlogon registers an GUI port at the SAP runtime system of the RFC program and establishes the following connection.
        /// </summary>
        /// <param name="handle">Connection handle</param>
        /// <param name="remoteGUI">1 if the RFC program is in some other profile as SAPZero</param>
        /// <param name="debug">1 for debugging</param>
        /// <param name="sapgui">gui identification</param>
        /// <param name="registerInfo">registration information for the initial connection</param>
        /// <param name="startParam">startup parameters</param>
        /// <param name="errorInfo">Error information in case of failure</param>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern unsafe RFC_RC RfcGuiPrepare(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,// only for inner Use between Gui and Sapplogon
            [In,MarshalAs(UnmanagedType.I4)]int remoteGUI,//only for inner Use between Gui and Sapplogon
            [In,MarshalAs(UnmanagedType.I4)]int debug,//only for inner Use between Gui and Sapplogon
            [In,MarshalAs(UnmanagedType.I4)]int sapgui,//only for inner Use between Gui and Sapplogon
            [In,MarshalAs(UnmanagedType.LPStr)]string registerInfo,//only for inner Use between Gui and Sapplogon
            [In]byte* startParam,//only for inner Use between Gui and Sapplogon
            [In,Out,MarshalAs(UnmanagedType.Struct)]ref RFC_ERROR_INFO_EX errorInfo);

        /// <summary>
        /// Sets conversion data for the client. In the connection string it is possible to
        /// send logon information in SBCS. With this option the logon data are sent in
        /// the given code page.
        /// </summary>
        /// <param name="handle">Connection handle</param>
        /// <param name="codepage">Code page in which data should to be sent</param>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcSetCodePage(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In,MarshalAs(UnmanagedType.LPStr)]string codepage);

        /// <summary>
        /// This overload takes the code page as raw bytes instead of a managed string, so no ANSI
        /// conversion takes place, and the BestFitMapping and ThrowOnUnmappableChar options of the
        /// string overload do not apply. The buffer must already hold the encoded bytes followed by
        /// a terminating zero, and it must stay pinned (fixed or stackalloc) for the whole call.
        /// Both overloads share one entry point, and C# picks between them only by the type of the
        /// second argument.
        /// </summary>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern unsafe RFC_RC RfcSetCodePage(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In]byte* codepage);

        /// <summary>
        /// RfcGetAttributes is used to retrieve attributes of a backend connection. The result
        /// is the same structure that the backend receives in RfcDynamicInit, if it acts as
        /// a server.
        /// </summary>
        /// <param name="handle">Connection handle</param>
        /// <param name="rfcAttributes">Connection Attributes</param>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int RfcGetAttributes(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In,Out,MarshalAs(UnmanagedType.Struct)]ref RFC_ATTRIBUTES rfcAttributes);

        /// <summary>
        /// Wait for a message from backend
        /// </summary>
        /// <remarks>
        /// If a SAPGUI Client is connected, it must be ensured that messages are be handled ! See
        /// also "RFC_SET_GUI_MESSAGE_EVENT".
        /// If the the backend connection must be used by the client for another backend call,
        /// "RfcListen" must be sent. A backend connection can not be used to make a backend 
        /// call while "RfcListen" is activated.
        /// </remarks>
        /// <param name="handle">connection handle</param>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcListen(
            [In,MarshalAs(UnmanagedType.U4)]uint handle);

        /// <summary>
        /// Closes the connection identified by handle and returns nothing, so the call gives no
        /// sign of success or failure. After this call the handle value must not be passed to any
        /// other method in this class, because the library no longer knows it. Closing the same
        /// handle twice must be avoided by the owner of the handle.
        /// </summary>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        internal static extern void RfcClose(
            [In,MarshalAs(UnmanagedType.U4)]uint handle);

        /// <summary>
        /// Opens a connection from an ANSI connect string and returns the connection handle as an
        /// unsigned 32-bit value. That handle is what every other method here takes as "handle". On
        /// failure the library fills errorInfo, so the struct must be passed in initialised and
        /// read after the call rather than relying on the returned value alone. With
        /// ThrowOnUnmappableChar set, a character in connectParam that the current ANSI code page
        /// cannot represent raises an ArgumentException before the native call. BestFitMapping is
        /// off, so such a character is never silently replaced by a look-alike, which would change
        /// logon data such as a password.
        /// </summary>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern uint RfcOpenEx(
            [In,MarshalAs(UnmanagedType.LPStr)]string connectParam,
            [In,Out,MarshalAs(UnmanagedType.Struct)]ref RFC_ERROR_INFO_EX errorInfo);

        /// <summary>
        /// Get the SSO2 Ticket. Only works for RFCOpenEx and RFCConnectionHandle. VChar is not supported
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="ticket">Pointer to a target
        /// VChar: 512 Char length buffer is enough.
        /// Invoker has to allocate enough memory for the generated ticket. 
        /// </param>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern unsafe RFC_RC RfcGetTicket(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In]byte* ticket);

        #endregion

        #region CALL & RECEIVE

        /// <summary>
        /// Calls a remote function module
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="function">Name of the function module</param>
        /// <param name="exporting">Input parameters (exporting)</param>
        /// <param name="changing">Input/Output Parameters</param>
        /// <param name="tables">Return parameters (exporting/tables)</param>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern unsafe RFC_RC RfcCallEx(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In]byte* function,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_PARAMETER[] exporting,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_PARAMETER[] changing,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_TABLE[] tables);

        /// <summary>
        /// receive backend requests (works only as server)
        /// </summary>
        /// <param name="handle">connection handle</param>
        /// <param name="importing">export parameters from client to sapsystem</param>
        /// <param name="changing">changing parameters</param>
        /// <param name="tables">tables</param>
        /// <param name="exception">raised exception text as buffer, needs to be freed</param>
        /// <returns>Error Status</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcReceiveEx(
            [In, MarshalAs(UnmanagedType.U4)]uint handle,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_PARAMETER[] importing, 
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_PARAMETER[] changing,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_TABLE[] tables,out IntPtr exception);

        /// <summary>
        /// calls a synchronous registered function module
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="function">function name</param>
        /// <param name="exporting">export parameters from client to sap</param>
        /// <param name="tables">parameters from sap to client</param>
        /// <param name="tid">transaktion id
        /// (Needed when the backend is used as server, for RfcReceive)
        /// ( Implements the callback mechanism  on the sapsystem )
        /// </param>
        /// <returns>Error Status</returns>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern unsafe RFC_RC RfcIndirectCallEx(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In,MarshalAs(UnmanagedType.LPStr)]string function,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_PARAMETER[] exporting,
            [In,MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_TABLE[] tables,
            [In]byte* tid);

        /// <summary>
        /// Method must be called to conclude a "transactional call" sequence.
        /// Confirmed TIDs transactional RFCs are confirmed by the sap sever 
        /// immediately after the execution of the backend, but before the commit.
        /// So if the commit fails, the TID is already believed to be at least confirmed by the target system.
        /// So this method should be used with extreme care.
        /// For installed confirmed TIDs strict rules apply. 
        /// Note: "RfcConfirmTransID" is used by SE19 for the control client only! 
        /// ( All calls to confirmed TIDs should use "RfcConfirmTransID". )
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="tid">transaktion id</param>
        /// <returns>Error Status</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern unsafe RFC_RC RfcConfirmTransID(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In]byte* tid);

        #endregion

        #region Register and Deregister of RFC functions


        /// <summary>
        /// Method registers an RFC function module. 
        /// After installing a function with this method, It is possible to be called by the SAP System !
        /// Using RFC_CREATE_FUNCTION & RFC_INSTALL_FUNCTION you will find out that it's the easier way !
        /// </summary>
        /// <param name="functionName">Name of the function module to be installed</param>
        /// <param name="onCall">Callback function address !</param>
        /// <param name="docu">documentawtion ( as text ), may not exceed 78 characters per line</param>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        internal static extern void RfcInstallFunction(
            [In, MarshalAs(UnmanagedType.LPStr)]string functionName, 
            [In, MarshalAs(UnmanagedType.FunctionPtr)]RFCAPI.RFC_ONCALL onCall,
            [In, MarshalAs(UnmanagedType.LPStr)]string docu);

        /// <summary>
        /// Registers the four callbacks that drive transactional calls on the server side: checking
        /// a TID, committing, rolling back and confirming. Each delegate is passed to native code
        /// only as a function pointer, so the library holds no reference the garbage collector can
        /// see. The caller must keep all four delegate instances reachable for as long as the
        /// library may invoke them, for example in static fields. If one is collected, a later
        /// transactional call jumps into freed thunk memory and the process crashes, not a managed
        /// exception. The delegate types must keep the calling convention and signatures declared
        /// in RFCAPI, because a mismatch corrupts the native stack without any marshalling error.
        /// </summary>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        internal static extern void RfcInstallTransactionControl(
            [In,MarshalAs(UnmanagedType.FunctionPtr)]RFCAPI.RFC_ON_CHECK_TID onCheckTid,
            [In,MarshalAs(UnmanagedType.FunctionPtr)]RFCAPI.RFC_ON_COMMIT onCommit,
            [In,MarshalAs(UnmanagedType.FunctionPtr)]RFCAPI.RFC_ON_ROLLBACK onRollback,
            [In,MarshalAs(UnmanagedType.FunctionPtr)]RFCAPI.RFC_ON_CONFIRM_TID onConfirmTid);


        /// <summary>
        /// This method cancels the registration of the server at the gateway. Already
        /// established connections are not terminated. This way a server can be shut
        /// down gracefully.
        /// After registration of a server, the SAP system can send requests, that must 
        /// be handled with RfcDispatch().
        /// </summary>
        /// <param name="tpid">Server ID</param>
        /// <param name="gwhost">Gateway Host</param>
        /// <param name="gwserv">Service or port number of the gateway</param>
        /// <param name="ntotal">Total number of connections used by the unregistered server at registration time</param>
        /// <param name="ncancel">Number of connections to the gateway cancelled by the unregister call</param>
        /// <param name="errorInfo">Error information in case of failure</param>
        /// <returns>Error Status</returns>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcCancelRegisterServer(
            [In, MarshalAs(UnmanagedType.LPStr)]string tpid,
            [In, MarshalAs(UnmanagedType.LPStr)]string gwhost,
            [In, MarshalAs(UnmanagedType.LPStr)]string gwserv,
            [In,Out,MarshalAs(UnmanagedType.I4)]ref int ntotal,
            [In,Out,MarshalAs(UnmanagedType.I4)]ref int ncancel,
            [In,Out,MarshalAs(UnmanagedType.Struct)]ref RFC_ERROR_INFO_EX errorInfo);

        #endregion

        #region Server/CPIC-Stuff

        /// <summary>
        /// Method must be called when a program acts as an standard CPIC server. In other words:
        /// Process had been started by the gateway.
        /// (Only necessary to call if a program wants to act as a CPIC conversation)
        /// </summary>
        /// <param name="commandLine">host-variable-program-id=&lt;program-id&gt;
        /// [,cpic-conv-id=&lt;gateway-ipc&gt;]
        /// [,cpic-sec-conv-id=&lt;gateway-ipc&gt;]
        /// [,tpname=&lt;transaction-program-name&gt;]
        /// [,cpic-mode-name=&lt;mode-name&gt;]
        /// [,GWSERV|CONV_PORT=&lt;gateway-service&gt;]
        /// [,GWHOST=&lt;gateway-host&gt;]
        /// [,PROGRAM-ID=&lt;programm-id&gt;]
        /// [,TRACE=&lt;level&gt;]
        /// [,TRACE-OVERWRITE]
        /// [,remote-gui=&lt;bool&gt;]
        /// [,ignore-reg-messages=&lt;bool&gt;]
        /// [,DEBUG-MODE | DEBUG]
        /// [,timeout=&lt;currently unused&gt;]
        /// [,keep-alive=&lt;automatic each x min&gt;]
        /// </param>
        /// <returns>Server connection, don't use it for managed code !</returns>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern uint RfcAcceptExt(
            [In,MarshalAs(UnmanagedType.LPStr)]string commandLine);

        /// <summary>
        /// Method retrieves the next command in the chain of commands received from the backend
        /// Command what's returned can be handled as RFC_RECEIVE type with RfcReceive() 
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <returns>Type of the returned element</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcDispatch(
            [In,MarshalAs(UnmanagedType.U4)]uint handle);

        /// <summary>
        /// Method copies the name of the function module from an backend request handle.
        /// You need to free the function string with RfcFreeString(). 
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="functionName">Name of the function module</param>
        /// <returns>Error Status</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern unsafe RFC_RC RfcGetNameEx(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In,Out]byte* functionName);

        /// <summary>
        /// Method copies exporting parameters and tables from an RFC request handle.
        /// The buffers described by the RFC_PARAMETER::buffer and RFC_TABLE::buffer fields 
        /// must be allocated by the caller and must have the length given in the "len" and "leng" field. 
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="parameters">Parameter</param>
        /// <param name="tables">Tables, needs to be freed after use</param>
        /// <returns>Error Status</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcGetData(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_PARAMETER[] parameters,
            [In,Out, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_TABLE[] tables);

        /// <summary>
        /// Method passes exporting parameters and tables to an RFC answer hande.
        /// After either RfcSendData() or RfcSndException() is called ( always one of them ) 
        /// the backend is able to handle the answer. 
        /// </summary>
        /// <param name="handle">Connection Handle</param>
        /// <param name="parameters">Parameters</param>
        /// <param name="tables">Tables</param>
        /// <returns>Error Status</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcSendData(
            [In,MarshalAs(UnmanagedType.U4)]uint handle,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]RFC_PARAMETER[] parameters,
            [In,MarshalAs(UnmanagedType.LPArray,ArraySubType=UnmanagedType.Struct)]RFC_TABLE[] tables);
        #endregion

        #region Memory Management

        /// <summary>
        /// Method allocates memory for a string. The memory is 8-bit aligned and
        /// aligned this way for the next call, so every character byte is allocated
        /// Memory allocated with RfcAllocString() must be freed with
        /// RfcFreeString() separately, even if the memory was allocated 
        /// together with a table. 
        /// </summary>
        /// <param name="size">size in bytes</param>
        /// <returns>Pointer to a String in unmanaged memory</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        internal static extern IntPtr RfcAllocString(
            [In,MarshalAs(UnmanagedType.U4)]uint size);

        /// <summary>
        /// Method deallocates a string allocated with RfcAllocString)". 
        /// </summary>
        /// <param name="rfcString">RFC-String as Pointer</param>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        internal static extern void RfcFreeString(
            [In,MarshalAs(UnmanagedType.SysUInt)]IntPtr rfcString);

        /// <summary>
        /// Resizes memory allocated with "RfcAllocXString".
        /// </summary>
        /// <param name="xstring">String</param>
        /// <param name="length">must be greater or equal len_rfc_string</param>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcResizeXString(
            [In,Out,MarshalAs(UnmanagedType.Struct)]ref RFC_XSTRING xstring,[In,MarshalAs(UnmanagedType.I4)]int length);

        #endregion

        #region ABAP-TYPE

        /// <summary>
        /// Registers a type (for future use!) 
        /// NOTE: As of 6.40 .. for future use!
        /// After installing the type it is possible to assign data description classes the type 
        /// of the data based on its type handle.
        /// </summary>
        /// <param name="name">name: name of the type</param>
        /// <param name="elements">elements type specific elements</param>
        /// <param name="entries">entries number of elements</param>
        /// <param name="pTypeHandle">type handle</param>
        /// <returns>Error Group</returns>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern RFC_RC RfcInstallStructure(
            [In,MarshalAs(UnmanagedType.SysUInt)]IntPtr name, 
            [In, MarshalAs(UnmanagedType.LPArray,ArraySubType=UnmanagedType.Struct)]RFC_TYPE_ELEMENT[] elements,
            [In,MarshalAs(UnmanagedType.U4)]uint entries,
            [MarshalAs(UnmanagedType.U4)]out uint pTypeHandle);

        #endregion

        #region ITAB-Stuff

        /// <summary>
        /// Method fills empty directory space. 
        /// Note : It isn't called automatically when a table is received, 
        /// let alone changed or allocated via other RFC functions. 
        /// Only after using this function the internal table is supplemented 
        /// with the empty lines that it expects.
        /// </summary>
        /// <param name="itab">ITAB descriptor</param>
        /// <returns>Buffer size</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern uint ItFill(
            [In,MarshalAs(UnmanagedType.SysUInt)]IntPtr itab);

        /// <summary>
        /// Method allocates memory for an internal table. 
        /// Memory allocated with RfcAllocString() must be freed via RfcDeleteTable()".
        /// Every allocation of directory space in the memory is dynamically expanded (from RfcFill or RfcGetData()).
        /// </summary>
        /// <param name="name">name of the table</param>
        /// <param name="leng">line length in bytes</param>
        /// <param name="occu">contains the number of lines to be allocated next to the structure.(Contents are not changed)</param>
        /// <param name="memo">nonzero if memory has to be allocated</param>
        /// <returns>Identified for an allocated table</returns>
        [DllImport("librfc32", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        internal unsafe static extern  IntPtr ItCreate(
            [In]byte* name, 
            [In,MarshalAs(UnmanagedType.U4)]uint leng, 
            [In,MarshalAs(UnmanagedType.U4)]uint occu, 
            [In,MarshalAs(UnmanagedType.U4)]uint memo);

        /// <summary>
        /// Deallocates table memory. 
        /// </summary>
        /// <param name="itab">ITAB descriptor</param>
        /// <returns>Always '1'</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int ItDelete(
            [In,MarshalAs(UnmanagedType.SysUInt)]IntPtr itab);

        /// <summary>
        /// Method copies rows of an internal table. 
        /// </summary>
        /// <param name="itab">ITAB descriptor</param>
        /// <param name="line">line line number that is to be copied</param>
        /// <param name="dest">Destination buffer (Memory has to be allocated)</param>
        /// <param name="len">len length of the buffer</param>
        /// <returns>0, if line doesnt't exist</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal unsafe static extern int ItCopyRow(
            [In,MarshalAs(UnmanagedType.SysUInt)]IntPtr itab,
            [In,MarshalAs(UnmanagedType.U4)]uint line, 
            [In]byte* dest,
            [In,MarshalAs(UnmanagedType.U4)]uint len);

        /// <summary>
        /// Method appends another line to the internal table. 
        /// </summary>
        /// <param name="itab">ITAB descriptor</param>
        /// <param name="src">Directory line</param>
        /// <param name="len">length of line</param>
        /// <returns>0, if line doesn't exist</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal unsafe static extern int ItAppendRow(
            [In,MarshalAs(UnmanagedType.SysUInt)]IntPtr itab, 
            [In]byte* src, 
            [In,MarshalAs(UnmanagedType.U4)]uint len);

        /// <summary>
        /// Method inserts a new line. All subsequent lines are ordinally index increased. 
        /// </summary>
        /// <param name="itab">ITAB descriptor</param>
        /// <param name="line">Line number to be inserted</param>
        /// <param name="src">directory line</param>
        /// <param name="len">line length</param>
        /// <returns>0 if line > size of the table</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal unsafe static extern int ItUpdateRow(
            [In,MarshalAs(UnmanagedType.SysUInt)]IntPtr itab, 
            [In,MarshalAs(UnmanagedType.U4)]uint line,
            [In]byte* src, 
            [In,MarshalAs(UnmanagedType.U4)]uint len);

        /// <summary>
        /// Method deletes a line. All subsequent lines are ordinally index decreased.
        /// </summary>
        /// <param name="itab">ITAB Descriptor</param>
        /// <param name="line">Line number</param>
        /// <returns>0, if it doesn't exist</returns>
        [DllImport("librfc32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int ItDeleteRow(
            [In,MarshalAs(UnmanagedType.SysUInt)]IntPtr itab, 
            [In,MarshalAs(UnmanagedType.U4)]uint line);
        #endregion
    }
}
