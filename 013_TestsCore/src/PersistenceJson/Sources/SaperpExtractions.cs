namespace Tests.Core.PersistenceJson.Sources;

/// <summary>
/// Class <see cref="SaperpExtractions"/>.
/// </summary>
public static class SaperpExtractions
{
    /// <summary>
    /// Gets ZDG_TEST.
    /// </summary>
    public const string ZdgTest = @"{
    ""catalogEntry"": {
        ""name"": ""ZDGTEST"",
        ""description"": ""Test Query for table MAKT"",
        ""userGroup"": ""Z_VALBETIA""
    },
    ""columns"": 
    [
        {
            ""name"": ""MAKT-SPRAS"",
            ""abapType"": ""CharacterString"",
            ""length"": 2
        },
        {
            ""name"": ""MAKT-MAKTX"",
            ""abapType"": ""CharacterString"",
            ""length"": 40
        },
        {
            ""name"": ""MAKT-MATNR"",
            ""abapType"": ""CharacterString"",
            ""length"": 18
        }
    ],
    ""selectionParameters"": 
    [
        {
            ""name"": ""SP$00001"",
            ""description"": ""Material Number""
        },
        {
            ""name"": ""SP$00002"",
            ""description"": ""Language Key""
        }
    ],
    ""maxRows"": 10,
    ""scalarRuntimeParameters"": {
    }
}";
}
