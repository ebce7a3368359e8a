/*
 * Writes a CreateJobCommand as JSON for Newtonsoft.Json by hand. Its scalar settings go out as
 * named properties, then each replication query follows as its own numbered property. Reading is
 * not supported, because ReadJson throws NotImplementedException, so the converter can only be
 * used for serialization.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.CDataSync.Client.Models;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

/// <summary>
/// Converts a <see cref="CreateJobCommand"/> object.
/// It is needed because CDataSync overrides the default Json serializer for this class,
/// meaning that the replication queries are saved inline, without preserving the <see cref="CreateJobCommand.ReplicationQueries"/> property.
/// This converter works around that by saving the queries manually, after the <see cref="CreateJobCommand.ReplicationQueries"/> property.
/// </summary>
internal class CreateJobCommandConverter : JsonConverter<CreateJobCommand>
{
    /// <inheritdoc />
    public override CreateJobCommand ReadJson(
        JsonReader reader,
        Type objectType,
        CreateJobCommand existingValue,
        bool hasExistingValue,
        JsonSerializer serializer
    ) => throw new NotImplementedException();

    /// <inheritdoc />
    public override void WriteJson(JsonWriter writer, CreateJobCommand value, JsonSerializer serializer)
    {
        // A null command is written as a JSON null instead of an empty object, and nothing else is
        // emitted.
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();

        // Each key comes from nameof, so renaming a property on CreateJobCommand also renames its
        // JSON key. Each value is written as-is, with no type conversion.
        writer.WritePropertyName(nameof(CreateJobCommand.CommandTimeout));
        writer.WriteValue(value.CommandTimeout);
        writer.WritePropertyName(nameof(CreateJobCommand.Destination));
        writer.WriteValue(value.Destination);
        writer.WritePropertyName(nameof(CreateJobCommand.DropTable));
        writer.WriteValue(value.DropTable);
        writer.WritePropertyName(nameof(CreateJobCommand.EnableParallelProcessing));
        writer.WriteValue(value.EnableParallelProcessing);
        writer.WritePropertyName(nameof(CreateJobCommand.JobName));
        writer.WriteValue(value.JobName);
        writer.WritePropertyName(nameof(CreateJobCommand.PreJob));
        writer.WriteValue(value.PreJob);
        writer.WritePropertyName(nameof(CreateJobCommand.Scheduled));
        writer.WriteValue(value.Scheduled);
        writer.WritePropertyName(nameof(CreateJobCommand.Source));
        writer.WriteValue(value.Source);
        writer.WritePropertyName(nameof(CreateJobCommand.Verbosity));
        writer.WriteValue(value.Verbosity);
        writer.WritePropertyName(nameof(CreateJobCommand.WorkerPool));
        writer.WriteValue(value.WorkerPool);
        writer.WritePropertyName(nameof(CreateJobCommand.InsertMode));
        writer.WriteValue(value.InsertMode);
        writer.WritePropertyName(nameof(CreateJobCommand.BatchSize));
        writer.WriteValue(value.BatchSize);

        // Numbering starts at 1 and follows list order, so three queries produce the keys Query#1,
        // Query#2 and Query#3. No ReplicationQueries key is written at all.
        var index = 1;
        // An empty list adds no query keys, while a null list throws from the foreach after the
        // object has already been opened.
        foreach (var query in value.ReplicationQueries)
        {
            writer.WritePropertyName($"Query#{index}");
            writer.WriteValue(query);
            index++;
        }
        // The object is closed only after the last query, so the numbered queries stay inside the
        // same object as the settings.
        writer.WriteEndObject();
    }
}
