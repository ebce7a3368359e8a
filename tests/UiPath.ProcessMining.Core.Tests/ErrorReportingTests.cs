/*
 * Pins down how errors reach callers: exceptions carry an HTTP status, a message key and string
 * details, and message keys have categories of which only the error ones count as failures. It
 * also checks that keys and permission flag sets serialize to JSON by name.
 */
using System.Net;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Permissions;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Tests;

public class ErrorReportingTests
{
    [Fact]
    public void Exceptions_answer_with_their_own_or_inherited_status_else_500()
    {
        // The ETag detail is stored as text, so the number 7 comes back as "7".
        var conflict = new ETagConflictException("models/app.json", 7);
        Assert.Equal(HttpStatusCode.Conflict, conflict.StatusCode);
        Assert.Equal(ErrorMessageKeys.ETagFileConflict, conflict.ErrorMessageKey);
        Assert.Equal("7", conflict.ErrorDetails["ETag"]);
        // A table-not-found error reports BadRequest, while the blob upload failure reports the
        // 500 default.
        Assert.Equal(HttpStatusCode.BadRequest, new ProcessAppModelTableNotFoundException("cases").StatusCode);
        Assert.Equal(HttpStatusCode.InternalServerError, new FailedToUploadDataToBlobStorageException("p", "b").StatusCode);
    }

    [Fact]
    public void Only_error_categories_fail_a_request()
    {
        // MessagesForCalculatedField is a warning and, like ModelComplex, not an error; of the
        // keys checked, only GenericError and DuplicateTables count as errors.
        Assert.Equal(MessageCategory.Warning, ErrorMessageKeys.MessagesForCalculatedField.GetEnumMessageCategory());
        Assert.False(ErrorMessageKeys.MessagesForCalculatedField.GetEnumMessageCategory().IsError());
        Assert.False(ErrorMessageKeys.ModelComplex.GetEnumMessageCategory().IsError());
        Assert.True(ErrorMessageKeys.GenericError.GetEnumMessageCategory().IsError());
        Assert.True(ErrorMessageKeys.DuplicateTables.GetEnumMessageCategory().IsError());
    }

    [Fact]
    public void Keys_and_flag_sets_round_trip_through_json()
    {
        Assert.Equal("\"DuplicateTables\"", JsonConvert.SerializeObject(ErrorMessageKeys.DuplicateTables));
        // An unknown key name does not throw; it deserializes to GenericError.
        Assert.Equal(ErrorMessageKeys.GenericError, JsonConvert.DeserializeObject<ErrorMessageKeys>("\"NoSuchKey\""));
        // A flags combination serializes as an array of member names, and that array reads back
        // into the same combined value.
        var json = JsonConvert.SerializeObject(ProcessAppActions.View | ProcessAppActions.Edit);
        Assert.Equal("[\"View\",\"Edit\"]", json);
        Assert.Equal(ProcessAppActions.View | ProcessAppActions.Edit, JsonConvert.DeserializeObject<ProcessAppActions>(json));
    }
}
