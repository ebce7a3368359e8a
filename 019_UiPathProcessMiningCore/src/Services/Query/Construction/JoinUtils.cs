using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public static class JoinUtils
{
    /// <summary>A query may not read a table that was deleted from the data model.</summary>
    public static void VerifyUseNoDeletedTable(IEnumerable<Table> tables)
    {
        var deleted = tables.FirstOrDefault(t => t.IsDeletedFromDataModel);
        if (deleted is not null)
            throw new BadRequestException(ErrorMessageKeys.TableIsDeleted, new Dictionary<string, string> { ["id"] = deleted.Id });
    }
}
