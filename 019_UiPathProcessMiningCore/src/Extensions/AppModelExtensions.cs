/*
 * Validates identifiers and column names used in an app model, and looks up fields and tables only
 * after their key has been validated. The checks come in pairs: ValidateIdentifier returns an
 * exception or null, and CheckValidIdentifier throws that result. CheckValidColumnIdentifier
 * applies the looser character rule of IsValidColumnIdentifier. GetFieldChecked and
 * GetTableChecked check the key before the lookup, so a malformed key fails with a
 * BadProcessAppModelException rather than a not-found error.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace UiPath.ProcessMining.Core.Extensions;

public static partial class AppModelExtensions
{
    /// <summary>
    /// The limit is inclusive: a 255-character identifier passes and a 256-character one fails.
    /// </summary>
    public static readonly int MaximumIdentifierLength = 255;
    
    [return: NotNull]
    public static string CheckValidIdentifier(this string identifier, params char[]? extraChars)
    {
        if (ValidateIdentifier(identifier, extraChars) is { } exception) throw exception;
        return identifier;
    }

    /// <summary>
    /// Checks run in the order empty, length, characters, leading digit, and the first failure is
    /// returned; null means the identifier is valid. Letters and digits include non-ASCII ones, and
    /// underscore is always allowed along with extraChars. For example, "a-b" fails unless '-' is
    /// passed in extraChars, and "1abc" passes the character test but fails as starting with a
    /// digit.
    /// </summary>
    public static CustomException? ValidateIdentifier(this string identifier, char[]? extraChars = null)
    {
        if (string.IsNullOrEmpty(identifier)) return new BadProcessAppModelException(ErrorMessageKeys.InvalidIdentifierEmpty);
        if (identifier.Length > MaximumIdentifierLength) return new BadProcessAppModelException(ErrorMessageKeys.InvalidIdentifierTooLong, ("identifier", identifier), ("maximumLength", MaximumIdentifierLength.ToString(CultureInfo.InvariantCulture)));
        if (identifier.Any(c => !char.IsLetterOrDigit(c) && !(extraChars ?? []).Append('_').Contains(c))) return new BadProcessAppModelException(ErrorMessageKeys.InvalidIdentifierNonAlphanumeric, new Dictionary<string, string>{["identifier"] = identifier});
        // Indexing the first character is safe because the empty case has already returned.
        if (char.IsDigit(identifier[0])) return new BadProcessAppModelException(ErrorMessageKeys.InvalidIdentifierStartsWithDigit, new Dictionary<string, string>{["identifier"] = identifier});
        return null;
    }

    public static bool IsValidColumnIdentifier(this string identifier)
    {
        if (identifier.Length == 0) return false;
        // Only the listed characters are rejected, so spaces and most other punctuation pass here.
        return identifier.All(c => !"]\",;{}()\n\t=".Contains(c));
    }

    public static ColumnId CheckValidColumnIdentifier(this string identifier)
    {
        // A whitespace-only name would pass IsValidColumnIdentifier, so it is rejected here first
        // as empty.
        if (string.IsNullOrWhiteSpace(identifier)) throw new BadProcessAppModelException(ErrorMessageKeys.InvalidIdentifierEmpty);
        if (!IsValidColumnIdentifier(identifier)) throw new BadProcessAppModelException(ErrorMessageKeys.InvalidIdentifierNonAlphanumeric, new Dictionary<string, string>{["identifier"] = identifier});
        return new ColumnId(identifier);
    }

    public static void CheckNonInternalIdentifier(this string identifier)
    {
        // Known prefixed names return before the internal-name test, which would otherwise reject
        // them.
        if (QueryConstants.IsKnownInternalPrefixed(identifier)) return;
        if (QueryConstants.IsInternalName(identifier)) throw new BadProcessAppModelException(ErrorMessageKeys.InvalidIdentifierDoubleUnderscore);
    }

    public static IField GetFieldChecked(this AppModel app, FieldId id)
    {
        id.Value.CheckValidColumnIdentifier();
        if (!app.Fields.TryGetValue(id, out var field)) throw new ProcessAppModelFieldNotFoundException(id);
        return field;
    }

    public static Table GetTableChecked(this AppModel app, string id)
    {
        // Table ids use the stricter identifier rule, unlike field ids, which use the column rule.
        id.CheckValidIdentifier();
        if (!app.Tables.TryGetValue(id, out var table)) throw new BadProcessAppModelException(ErrorMessageKeys.InvalidTableId, new Dictionary<string, string>{["id"] = id});
        return table;
    }

    public static ProcessId? GetNullableProcessId(this IAppModel app, ProcessId processId)
    {
        // Gives null for apps without multi-process support, so no process id is passed on for
        // them.
        return app.SupportsMultiProcess ? processId : null;
    }
    
    public static bool ColumnExists(this AppModel app, string tableName, [NotNullWhen(true)] ColumnId? column)
    {
        // Short-circuits, so a null column or a missing table gives false without a field lookup;
        // a true result guarantees that column is non-null.
        return column.HasValue && app.TryGetTable(tableName, out var table) && table.GetOptionalFieldByColumn(column) is {Exists: true};
    }
}
