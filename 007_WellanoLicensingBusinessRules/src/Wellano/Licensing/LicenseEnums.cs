namespace Wellano.Licensing {
    public enum LicenseProduct {
        None,
        ERPConnect,
        XU,
    }

    public enum LicenseKind {
        None,
        Demo,
        Development,
        Enterprise,
    }

    /// <summary>
    /// The source a license grants; None is needed by every license.
    /// </summary>
    public enum LicenseComponent {
        None,
        TableSource,
        QuerySource,
        TableCDCSource,
        HierarchySource,
        ScriptingSource,
        CubeSource,
        ReportSource,
        CustomCode,
        DeltaQSource,
        OdpSource,
        OdpODataSource,
    }

    /// <summary>
    /// The destination a license grants; NONE is needed by every license.
    /// </summary>
    public enum LicenseDestination {
        NONE,
        TableDestination,
    }
}
