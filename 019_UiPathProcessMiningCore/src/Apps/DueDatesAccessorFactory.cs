/*
 * Builds a DueDatesAccessor for a process app and checks the due-dates definition before returning
 * it. Create resolves the definition once so that VerifyDueDates can reject a bad model straight
 * away. The accessor it returns holds a lambda that resolves the definition again each time it is
 * called.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public static class DueDatesAccessorFactory
{
    public static DueDatesAccessor Create(
        IList<IProcessDto> processDtos,
        AppModel           app)
    {
        // Due dates are supported only for exactly one process of concrete type ProcessDto. Null,
        // empty or multi-process input falls through to an accessor that yields null.
        if (processDtos != null && processDtos.Count == 1 && processDtos[0] is ProcessDto processDto)
        {
            var dueDates = processDto.DueDates.FromDto(app.Resolver);

            // Throws BadProcessAppModelException on an invalid definition, so Create fails before
            // the accessor exists.
            VerifyDueDates(dueDates, processDto.Cases.Table);

            // FromDto builds a new DueDatesDefinition on every call, so each call of the lambda
            // gets a fresh object.
            return new DueDatesAccessor(() => processDto.DueDates.FromDto(app.Resolver));
        }

        return new DueDatesAccessor(() => null);
    }

    internal static void VerifyDueDates(DueDatesDefinition dueDates, string casesTableId)
    {
        if (dueDates == null)
            return;

        // The Name field's table is the reference table that the other required fields must share.
        var table = dueDates.Name.Table;
        // Only these four required fields are checked; Type, Cost and Difference are not.
        List<(IField Field, DataKind ExpectedKind)> fields =
        [
            (dueDates.Name, DataKind.Nominal),
            (dueDates.ActualDate, DataKind.Timestamp),
            (dueDates.ExpectedDate, DataKind.Timestamp),
            (dueDates.IsOnTime, DataKind.Boolean),
        ];


        // Picks the first required field whose table differs from Name's table, despite the
        // variable name.
        var sameTableField = fields
            .Select(f => f.Field)
            .FirstOrDefault(f => f.Table != table);

        if (sameTableField != null)
        {
            throw new BadProcessAppModelException(
                ErrorMessageKeys.FieldNotInTable,
                ("id", sameTableField.Id.Value),
                ("table", table.Id));
        }

        // With no match, Find returns the default tuple, whose Field is null; the next check
        // relies on this.
        var badKindField = fields.Find(f => f.Field.DataKind != f.ExpectedKind);

        if (badKindField.Field is not null)
        {
            throw new BadProcessAppModelException(
                ErrorMessageKeys.FieldHasUnexpectedKind,
                ("id", badKindField.Field.Id.Value),
                ("actualKind", $"{badKindField.Field.DataKind}"),
                ("expectedKind", $"{badKindField.ExpectedKind}"));
        }

        if (table.PrimaryKey == null)
        {
            throw new BadProcessAppModelException(
                ErrorMessageKeys.MissingPrimaryKey,
                ("table", table.Id));
        }

        // A table with no foreign keys makes All return true, so it is rejected as well.
        if (table.ForeignKeys.All(x => x.Reference.Table.Id != casesTableId))
        {
            throw new BadProcessAppModelException(
                ErrorMessageKeys.MissingCaseId,
                ("table", table.Id));
        }
    }
}
