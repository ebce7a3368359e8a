/*
 * Declares immutable request records for listing tables and a table's columns on a named
 * connection, plus records holding a service's title and version.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging;
using System.Net.Http.Headers;


namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

/// <summary>
/// When callers give only a connection name, TableOrView defaults to "ALL" and TopTable to 50000.
/// </summary>
internal record GetTablesCommand(
    string ConnectionName,
    string TableOrView = "ALL",
    int TopTable = 50000
);
internal record GetTableColumnsCommand(
    string ConnectionName,
    string Table
);
internal record ServiceInfo(string Title, string Version);
internal record ServiceMetadata(ServiceInfo Info);
