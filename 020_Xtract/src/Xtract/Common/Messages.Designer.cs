namespace Xtract.Common;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class Messages {
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Messages() {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Xtract.Common.Messages", typeof(Messages).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    
    public static string Aconnectionmanagerwasautomaticallyassignedtothisdatasource {
        get {
            return ResourceManager.GetString("Aconnectionmanagerwasautomaticallyassignedtothisdatasource", resourceCulture);
        }
    }
    
    public static string ActivationDone {
        get {
            return ResourceManager.GetString("ActivationDone", resourceCulture);
        }
    }
    
    public static string Attributes {
        get {
            return ResourceManager.GetString("Attributes", resourceCulture);
        }
    }
    
    public static string ConnectionOK {
        get {
            return ResourceManager.GetString("ConnectionOK", resourceCulture);
        }
    }
    
    public static string Couldnotlocatelicense {
        get {
            return ResourceManager.GetString("Couldnotlocatelicense", resourceCulture);
        }
    }
    
    public static string DeltaQGatewayHostGatewayServiceandProgramIDmustnotbeempty {
        get {
            return ResourceManager.GetString("DeltaQGatewayHostGatewayServiceandProgramIDmustnotbeempty", resourceCulture);
        }
    }
    
    public static string Errorwhiletryingtogetrequest {
        get {
            return ResourceManager.GetString("Errorwhiletryingtogetrequest", resourceCulture);
        }
    }
    
    public static string Errorwhiletryingtosenddata {
        get {
            return ResourceManager.GetString("Errorwhiletryingtosenddata", resourceCulture);
        }
    }
    
    public static string Expireson_0 {
        get {
            return ResourceManager.GetString("Expireson_0", resourceCulture);
        }
    }
    
    public static string Hierarchy {
        get {
            return ResourceManager.GetString("Hierarchy", resourceCulture);
        }
    }
    
    public static string ignore {
        get {
            return ResourceManager.GetString("ignore", resourceCulture);
        }
    }
    
    public static string InvalidLength {
        get {
            return ResourceManager.GetString("InvalidLength", resourceCulture);
        }
    }
    
    public static string License {
        get {
            return ResourceManager.GetString("License", resourceCulture);
        }
    }
    
    public static string LogDirmustnotcontainblanks {
        get {
            return ResourceManager.GetString("LogDirmustnotcontainblanks", resourceCulture);
        }
    }
    
    public static string ManuallysettoG {
        get {
            return ResourceManager.GetString("ManuallysettoG", resourceCulture);
        }
    }
    
    public static string NoconnectionmanagerfoundPleaseusetheAdvancedEditortoassignaconnectionmanager {
        get {
            return ResourceManager.GetString("NoconnectionmanagerfoundPleaseusetheAdvancedEditortoassignaconnectionmanager", resourceCulture);
        }
    }
    
    public static string NoConnectionString {
        get {
            return ResourceManager.GetString("NoConnectionString", resourceCulture);
        }
    }
    
    public static string NoFieldsprovided {
        get {
            return ResourceManager.GetString("NoFieldsprovided", resourceCulture);
        }
    }
    
    public static string NoSourceSystemprovided {
        get {
            return ResourceManager.GetString("NoSourceSystemprovided", resourceCulture);
        }
    }
    
    public static string Nosourcesystemsavailable {
        get {
            return ResourceManager.GetString("Nosourcesystemsavailable", resourceCulture);
        }
    }
    
    public static string NothingSelected {
        get {
            return ResourceManager.GetString("NothingSelected", resourceCulture);
        }
    }
    
    public static string OHSCommitwork {
        get {
            return ResourceManager.GetString("OHSCommitwork", resourceCulture);
        }
    }
    
    public static string OHSErrorDuringConnectionClone {
        get {
            return ResourceManager.GetString("OHSErrorDuringConnectionClone", resourceCulture);
        }
    }
    
    public static string OHSErrorWhileTryingToConvert_0_ToDataType_1 {
        get {
            return ResourceManager.GetString("OHSErrorWhileTryingToConvert_0_ToDataType_1", resourceCulture);
        }
    }
    
    public static string OHSExtractfinishedsuccessfully {
        get {
            return ResourceManager.GetString("OHSExtractfinishedsuccessfully", resourceCulture);
        }
    }
    
    public static string OHSExtractionfinished {
        get {
            return ResourceManager.GetString("OHSExtractionfinished", resourceCulture);
        }
    }
    
    public static string OHSIncomingcallfor_0_objectfound {
        get {
            return ResourceManager.GetString("OHSIncomingcallfor_0_objectfound", resourceCulture);
        }
    }
    
    public static string OHSIncomingcallfor_0_objectnotfound {
        get {
            return ResourceManager.GetString("OHSIncomingcallfor_0_objectnotfound", resourceCulture);
        }
    }
    
    public static string OHSInternalException {
        get {
            return ResourceManager.GetString("OHSInternalException", resourceCulture);
        }
    }
    
    public static string OHSInvaldRequestID {
        get {
            return ResourceManager.GetString("OHSInvaldRequestID", resourceCulture);
        }
    }
    
    public static string OHSInvalidGatewayHost {
        get {
            return ResourceManager.GetString("OHSInvalidGatewayHost", resourceCulture);
        }
    }
    
    public static string OHSInvalidGatewayService {
        get {
            return ResourceManager.GetString("OHSInvalidGatewayService", resourceCulture);
        }
    }
    
    public static string OHSInvalidProcessChain {
        get {
            return ResourceManager.GetString("OHSInvalidProcessChain", resourceCulture);
        }
    }
    
    public static string OHSInvalidProgramID {
        get {
            return ResourceManager.GetString("OHSInvalidProgramID", resourceCulture);
        }
    }
    
    public static string OHSMetaDataNotSynchronizedFor_0_LengthInSAP_1_LocalLength_2 {
        get {
            return ResourceManager.GetString("OHSMetaDataNotSynchronizedFor_0_LengthInSAP_1_LocalLength_2", resourceCulture);
        }
    }
    
    public static string OHSMetaDataNotSynchronizedFor_0_TypeInSAP_1_LocalType_2 {
        get {
            return ResourceManager.GetString("OHSMetaDataNotSynchronizedFor_0_TypeInSAP_1_LocalType_2", resourceCulture);
        }
    }
    
    public static string OHSMetaDataNotSynchronizedNameOfInfoObjectInSAP_0_LocalNameOfInfoObject_1 {
        get {
            return ResourceManager.GetString("OHSMetaDataNotSynchronizedNameOfInfoObjectInSAP_0_LocalNameOfInfoObject_1", resourceCulture);
        }
    }
    
    public static string OHSMetaDataNotSynchronizedSAPHas_0_columns_theLocalStoreHas_1_Columns {
        get {
            return ResourceManager.GetString("OHSMetaDataNotSynchronizedSAPHas_0_columns_theLocalStoreHas_1_Columns", resourceCulture);
        }
    }
    
    public static string OHSNoInfoSpokeInChain {
        get {
            return ResourceManager.GetString("OHSNoInfoSpokeInChain", resourceCulture);
        }
    }
    
    public static string OHSNoRequestIDProvided {
        get {
            return ResourceManager.GetString("OHSNoRequestIDProvided", resourceCulture);
        }
    }
    
    public static string OHSNoserverfoundWillcreateanewone {
        get {
            return ResourceManager.GetString("OHSNoserverfoundWillcreateanewone", resourceCulture);
        }
    }
    
    public static string OHSNotifyReceived {
        get {
            return ResourceManager.GetString("OHSNotifyReceived", resourceCulture);
        }
    }
    
    public static string OHSNowFetchingPacketID_0 {
        get {
            return ResourceManager.GetString("OHSNowFetchingPacketID_0", resourceCulture);
        }
    }
    
    public static string OHSNowProcessingIncomingPacketWith_0_Rows {
        get {
            return ResourceManager.GetString("OHSNowProcessingIncomingPacketWith_0_Rows", resourceCulture);
        }
    }
    
    public static string OHSNumberOfPackets_0 {
        get {
            return ResourceManager.GetString("OHSNumberOfPackets_0", resourceCulture);
        }
    }
    
    public static string OHSNumberOfRows_0 {
        get {
            return ResourceManager.GetString("OHSNumberOfRows_0", resourceCulture);
        }
    }
    
    public static string OHSObtainedInformation {
        get {
            return ResourceManager.GetString("OHSObtainedInformation", resourceCulture);
        }
    }
    
    public static string OHSOperationTimeout {
        get {
            return ResourceManager.GetString("OHSOperationTimeout", resourceCulture);
        }
    }
    
    public static string OHSPingFailedDuringClone {
        get {
            return ResourceManager.GetString("OHSPingFailedDuringClone", resourceCulture);
        }
    }
    
    public static string OHSPingnotokafterreconnect {
        get {
            return ResourceManager.GetString("OHSPingnotokafterreconnect", resourceCulture);
        }
    }
    
    public static string OHSRequestIDIs0 {
        get {
            return ResourceManager.GetString("OHSRequestIDIs0", resourceCulture);
        }
    }
    
    public static string OHSRequestIDReset1 {
        get {
            return ResourceManager.GetString("OHSRequestIDReset1", resourceCulture);
        }
    }
    
    public static string OHSRequestIDReset2 {
        get {
            return ResourceManager.GetString("OHSRequestIDReset2", resourceCulture);
        }
    }
    
    public static string OHSServeralreadylistening {
        get {
            return ResourceManager.GetString("OHSServeralreadylistening", resourceCulture);
        }
    }
    
    public static string OHSServerfoundandremoved {
        get {
            return ResourceManager.GetString("OHSServerfoundandremoved", resourceCulture);
        }
    }
    
    public static string OHSSetStatusreturned_0 {
        get {
            return ResourceManager.GetString("OHSSetStatusreturned_0", resourceCulture);
        }
    }
    
    public static string OHSSettingthestatusto_0_forrequest_1 {
        get {
            return ResourceManager.GetString("OHSSettingthestatusto_0_forrequest_1", resourceCulture);
        }
    }
    
    public static string OHSStartingProcessChain_0 {
        get {
            return ResourceManager.GetString("OHSStartingProcessChain_0", resourceCulture);
        }
    }
    
    public static string OHSStateE {
        get {
            return ResourceManager.GetString("OHSStateE", resourceCulture);
        }
    }
    
    public static string OHSStateP {
        get {
            return ResourceManager.GetString("OHSStateP", resourceCulture);
        }
    }
    
    public static string OHSStateW {
        get {
            return ResourceManager.GetString("OHSStateW", resourceCulture);
        }
    }
    
    public static string OHSTryingtoobtaininformationaboutRequestID_0 {
        get {
            return ResourceManager.GetString("OHSTryingtoobtaininformationaboutRequestID_0", resourceCulture);
        }
    }
    
    public static string OHSWaitingToBeNotified {
        get {
            return ResourceManager.GetString("OHSWaitingToBeNotified", resourceCulture);
        }
    }
    
    public static string OHSWillnotremoveserverbecausefoundanotherohs {
        get {
            return ResourceManager.GetString("OHSWillnotremoveserverbecausefoundanotherohs", resourceCulture);
        }
    }
    
    public static string OHSWillremoveservernow {
        get {
            return ResourceManager.GetString("OHSWillremoveservernow", resourceCulture);
        }
    }
    
    public static string OHSXtractISFailure_0 {
        get {
            return ResourceManager.GetString("OHSXtractISFailure_0", resourceCulture);
        }
    }
    
    public static string Pleasecheckconnection {
        get {
            return ResourceManager.GetString("Pleasecheckconnection", resourceCulture);
        }
    }
    
    public static string Pleasechooseeitherafixedcurrencyunitoraninfoobjectforcurrencyunit {
        get {
            return ResourceManager.GetString("Pleasechooseeitherafixedcurrencyunitoraninfoobjectforcurrencyunit", resourceCulture);
        }
    }
    
    public static string Pleasefilloutthefieldsfornameandshortdescription {
        get {
            return ResourceManager.GetString("Pleasefilloutthefieldsfornameandshortdescription", resourceCulture);
        }
    }
    
    public static string Pleaseprovidenameandshortdesciption {
        get {
            return ResourceManager.GetString("Pleaseprovidenameandshortdesciption", resourceCulture);
        }
    }
    
    public static string Property_0_notfound {
        get {
            return ResourceManager.GetString("Property_0_notfound", resourceCulture);
        }
    }
    
    public static string Sorrytherearenosourcecolumnsavailable {
        get {
            return ResourceManager.GetString("Sorrytherearenosourcecolumnsavailable", resourceCulture);
        }
    }
    
    public static string TestloadsuccesfulRequestIDwas_0 {
        get {
            return ResourceManager.GetString("TestloadsuccesfulRequestIDwas_0", resourceCulture);
        }
    }
    
    public static string Texts {
        get {
            return ResourceManager.GetString("Texts", resourceCulture);
        }
    }
    
    public static string TheInfoObjectalreadyexistsDoyouwanttooverwriteit {
        get {
            return ResourceManager.GetString("TheInfoObjectalreadyexistsDoyouwanttooverwriteit", resourceCulture);
        }
    }
    
    public static string Therearenoelementsinthestructure {
        get {
            return ResourceManager.GetString("Therearenoelementsinthestructure", resourceCulture);
        }
    }
    
    public static string Theresnohelpavailable {
        get {
            return ResourceManager.GetString("Theresnohelpavailable", resourceCulture);
        }
    }
    
    public static string ThisInfoOSurcealreadyexistsOverwrite {
        get {
            return ResourceManager.GetString("ThisInfoOSurcealreadyexistsOverwrite", resourceCulture);
        }
    }
    
    public static string Thisisnota3rdpartydestination {
        get {
            return ResourceManager.GetString("Thisisnota3rdpartydestination", resourceCulture);
        }
    }
    
    public static string Timeoutinvalid {
        get {
            return ResourceManager.GetString("Timeoutinvalid", resourceCulture);
        }
    }
    
    public static string Transaction {
        get {
            return ResourceManager.GetString("Transaction", resourceCulture);
        }
    }
    
    public static string TransferRulescreatedTryingtoactivate {
        get {
            return ResourceManager.GetString("TransferRulescreatedTryingtoactivate", resourceCulture);
        }
    }
    
    public static string Unkown {
        get {
            return ResourceManager.GetString("Unkown", resourceCulture);
        }
    }
}
