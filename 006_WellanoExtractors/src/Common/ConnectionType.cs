using System.ComponentModel;

namespace Wellano.Extractors.Common;

/// <summary>
/// Description strings are the external identifiers, so renaming a member leaves them intact but
/// changing a description does not.
/// </summary>
public enum ConnectionType
{
    Undefined = 0,

    [Description("sap_rfc")]
    SapRfc,

    [Description("azure_synapse")]
    AzureSynapse,

    [Description("db2_luw")]
    IbmDb2,

    [Description("exasol")]
    Exasol,

    [Description("hana")]
    SapHana,

    [Description("mysql")]
    MySql,

    [Description("oracledb_sql")]
    OracleDb,

    [Description("postgresql")]
    PostgreSql,

    [Description("redshift")]
    AmazonRedshift,

    [Description("sql")]
    MicrosoftSqlServer,

    [Description("alteryx_output")]
    Alteryx,

    [Description("csv")]
    Csv,

    /// <summary>
    /// Old value, kept for retro-compatibility with legacy extractors
    /// </summary>
    [Description("file_delimited")]
    FileCsv,

    [Description("knime_output")]
    Knime,

    [Description("qlik_cloudservice_output")]
    Qlik,

    [Description("salesforce_bulk")]
    SalesForce,

    [Description("snowflake_deltalake")]
    Snowflake,

    [Description("sql_server_reporting_services")]
    MicrosoftSsrs,

    /// <summary>
    /// Old value, kept for retro-compatibility with legacy extractors
    /// </summary>
    [Description("file_json")]
    FileJson = 20,

    [Description("json_anydata")]
    Json,

    [Description("power_bi_connector")]
    MicrosoftPowerBiConnector,

    [Description("azure_blob")]
    AzureBlob,

    [Description("gcs")]
    GoogleCloudStorage,

    [Description("huawei_obs")]
    HuaweiObs,

    [Description("s3")]
    AmazonS3,

    [Description("parquet")]
    FileApacheParquet,

    [Description("tableau_hyper")]
    TableauHyper,

    [Description("sharepoint")]
    MicrosoftSharePoint,

    [Description("dataiku_output")]
    Dataiku,

    /// <summary>
    /// Azure OneLake
    /// </summary>
    [Description("ms_fabric_onelake")]
    MicrosoftFabricOneLake,

    /// <summary>
    /// Open Data Protocol
    /// </summary>
    [Description("Legacy code from when this extractor was oriented towards being a SAPI integrator")]
    OData,

    [Description("ms_fabric_mirror")]
    MicrosoftFabricMirroring,

    // Names the test builders use for the same types: an SAP source and a CSV destination.
    [Description("sap_rfc")]
    Sap = SapRfc,

    [Description("csv")]
    SapCsvExtract = Csv,

    [Description("csv")]
    DestinationCSV = Csv,

    // Another version's name that CorruptDestinationDefinition reports: no known connection type.
    ROWBASED = Undefined,
}
