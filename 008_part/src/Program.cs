/*
 * Runs the cleanup program: starts a console logger, creates the legacy cleaner with CleanTableau
 * as its callback, then builds one cleanup configuration covering extractions, the Web and Rpc
 * servers and the legacy steps. The whole configuration runs once against the current UTC time.
 */
using System;
using System.IO;
using Wellano.Common;
using Wellano.Distillery.Common;
using Wellano.Logging;
using Wellano.Persistence.Cleanup;
using XtractCleanup.Core;

var log = new LoggerConsole();
log.StartNow();

// The legacy cleaner must exist first because its log-age limits feed the extraction and server
// settings.
var legacy = await CleanerLegacy.CreateAsync(log, CleanTableau);

var cleanupConfig = new CleanupConfigBuilder("Local\\WellanoSoftware_XtractCleanup_Running", log)
    .WithExtractions(XuPathMappings.Current.Extractions, legacy.MaxWebServerLogAge)
    .WithServer(ServerCleanupConfig.FromServerPathMappings(XuPathMappings.Current.Web, legacy.MaxWebServerLogAge))
    .WithServer(ServerCleanupConfig.FromServerPathMappings(XuPathMappings.Current.Rpc, legacy.MaxRpcServerLogAge))
    //Legacy cleanup steps
    .WithAdditionalSteps(legacy.Clean)
    .Build();

Cleanup.CleanAll(cleanupConfig, DateTime.UtcNow);
return;

static void CleanTableau(CleanerLegacy legacy, CleanupConfig config)
{
    var tableauTempDirectory = Path.Combine(XuPathMappings.BaseDirectory, "tableau", "temp");
    // With no temp folder, both Tableau steps are skipped and nothing is logged.
    if (Directory.Exists(tableauTempDirectory) == false)
        return;
    
    config.Log("Starting to clean tableau logs...");
    {
        var files = Directory.EnumerateFiles(tableauTempDirectory, "DataExtract*.log");

        var count = 0;
        foreach (var file in files)
        {
            IoHelper.DeleteFileRetry(file);
            // The count grows only after the delete call returns, so an exception ends the loop
            // before the total is logged.
            count++;
        }

        config.Log($"Deleted {count} Tableau log files");
    }

    config.Log("Starting to clean tableau hyper db file...");
    {
        var tableauDbFile = Path.Combine(tableauTempDirectory, "hyper_db");
        if (File.Exists(tableauDbFile))
        {
            IoHelper.DeleteFileRetry(tableauDbFile);
            config.Log("Tableau hyper db deleted");
        }
        else
        {
            config.Log("Tableau hyper db not found");
        }
    }
}
