namespace ERPConnect
{
    /// <summary>
    /// RFC library a connection goes through: the classic RFC library or the NetWeaver RFC SDK.
    /// </summary>
    public enum ClientProtocol
    {
        RFC = 0,
        NWRFC = 1,

        NetworkRFC = NWRFC,
    }
}
