using System.IO.Compression;
using System.Text;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common.Dto;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Dto;
using UiPath.ProcessMining.Core.Services.DataMapping;
using UiPath.ProcessMining.Core.Utils;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace UiPath.ProcessMining.Core.Services.DbtApp;

/// <summary>
/// Processing service class for the structure of dbt App in Process Mining
/// </summary>
/// <remarks>
/// This solution is basically a pipeline where in value is the designated contract and each step is a creation/reading process from it.
/// There is no storage solution for this contract so it's simply a conversion between formats. Here is an overview of the process
/// Zip -> |Dbt Core Folder Structure| -> DbtApp (contract) -> Published Model
/// Zip <- |Dbt Core Folder Structure| <- DbtApp (contract) <- Published Model 
/// </remarks>
// Disposability reasons: this memory stream should be not PubliclyVisible AND Exlusive. Exclusive because other methods need to pass the DbtProject to this
// method and the memory stream should not be handed more than one time. 
public class DbtProject : IDisposable
{
    private readonly MemoryStream     _stream;
    private          ZipArchive? _zip;
    private          bool        _disposed;

    /// <summary>
    /// The zip is opened in update mode with leaveOpen so it can be disposed and reopened over the
    /// same stream in ToStream.
    /// </summary>
    private DbtProject(MemoryStream stream)
    {
        _stream = stream;
        _zip    = new ZipArchive(_stream, ZipArchiveMode.Update, true);
    }

    /// <remarks>
    /// The intent of this method is to create a MemoryStream and clone in the content from the <param name="stream"></param>.
    /// The DbtProject class takes ownership of the memory stream so the input stream should continue to work the same way as if using it in a using statement.
    /// </remarks>
    public static async Task<DbtProject> FromStreamAsync(Stream stream)
    {
        // The input is copied into a stream this instance owns; the caller's stream is not
        // retained and stays the caller's to dispose.
        var ms = new MemoryStream();
        await stream.CopyToAsync(ms);
        return new DbtProject(ms);
    }

    #region Get Data

    public async Task<DbtSourcesDto?> TryGetDbtSourcesDtoAsync(CancellationToken cancellationToken)
    {
        return await _zip!.TryGetObjectFromZipAsync("models/schema/sources.yml",
            async (stream, token) =>
            {
                using var reader     = new StreamReader(stream);
                var       yamlString = await reader.ReadToEndAsync(token);

                var deserializer = new DeserializerBuilder()
                                   .WithNamingConvention(CamelCaseNamingConvention.Instance)
                                   .IgnoreUnmatchedProperties() // To avoid exceptions when the yml file contains unknown properties
                                   .Build();

                return deserializer.Deserialize<DbtSourcesDto>(yamlString);
            },
            cancellationToken);
    }

    #endregion

    #region Set Data

    public async Task<DbtProject> UpdateDbtSourcesYmlContentAsync(CancellationToken cancellationToken)
    {
        // A missing mapping or automation file counts as empty, so sources.yml is still rewritten.
        var tables = (await TryGetDataMappingAsync(cancellationToken))?.Tables ?? [];
        var automationDataConfigFile = await TryGetAutomationDataConfigFileAsync(cancellationToken);

        var sourcesYamlContent =
            DataMappingUtils.TablesToSourcesYaml(tables, automationDataConfigFile?.AutomationTables ?? ([]));
        await _zip!.UpdateZipEntryAsync("models/schema/sources.yml", Encoding.UTF8.GetBytes(sourcesYamlContent),
            cancellationToken);

        return this;
    }

    public async Task<DbtProject> SetDataMappingAsync(DataMappingDto? dataMappingDto, CancellationToken cancellationToken)
    {
        // Null is allowed and is passed on without validation.
        if (dataMappingDto is not null)
            DataMappingUtils.ValidateDataMapping(dataMappingDto);

        await _zip!.UpdateDtoZipEntryAsync(StorageConstants.DataMappingFile, dataMappingDto, cancellationToken);
        return this;
    }

    public async Task<DbtProject> SetAutomationDataConfigAsync(AutomationDataConfigFileDto automationDataConfigFileDto,
                                                               CancellationToken cancellationToken)
    {
        await _zip!.UpdateDtoZipEntryAsync(StorageConstants.AutomationDataConfigurationFile,
            automationDataConfigFileDto, cancellationToken);

        return this;
    }

    #endregion



    public async Task<AutomationDataConfigFileDto?> TryGetAutomationDataConfigFileAsync(
        CancellationToken cancellationToken)
    {
        return await _zip!.TryGetDtoFromZipAsync<AutomationDataConfigFileDto>(
            StorageConstants.AutomationDataConfigurationFile,
            cancellationToken);
    }

    public async Task<DataMappingDto?> TryGetDataMappingAsync(CancellationToken cancellationToken)
    {
        return await _zip!.TryGetDtoFromZipAsync<DataMappingDto>(StorageConstants.DataMappingFile, cancellationToken);
    }

    public async Task<DataModelDto?> TryGetDataModelDtoAsync(CancellationToken cancellationToken)
    {
        return await _zip!.TryGetDtoFromZipAsync<DataModelDto>(StorageConstants.DataModelFile, cancellationToken);
    }

    public async Task<bool> IsDatabricksEnabled(CancellationToken cancellationToken)
    {
        var model = await _zip!.TryGetDtoFromZipAsync<TransformationSettingsDto>(StorageConstants.SettingsFile,
            cancellationToken);

        // A missing settings file means Databricks is not enabled.
        return model is not null && model.DatabricksReady;
    }

    public Stream ToStream()
    {
        // The zip must be disposed to flush pending updates and the central directory into the
        // stream before copying it; it is then reopened so the instance stays usable. The caller
        // gets an independent copy.
        _zip!.Dispose();
        var archiveContent = _stream.ToArray();
        _zip = new ZipArchive(_stream, ZipArchiveMode.Update, true);
        return new MemoryStream(archiveContent);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                // The zip is disposed before the stream because disposing it writes into that
                // stream.
                _zip!.Dispose();
                _stream.Dispose();
            }

            _disposed = true;
        }
    }
}
