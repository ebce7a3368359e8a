/*
 * Helpers that classify SQL Server exceptions by their server error number.
 */
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace UiPath.ProcessMining.Core.Extensions;

[ExcludeFromCodeCoverage]
internal static class DatabaseExceptionsExtensions
{
    public static bool IsUniqueConstraintViolation(this DbUpdateException e)
    {
        // Only the inner exception is checked, so a DbUpdateException with no inner DbException
        // gives false.
        return e.InnerException is DbException ie && ie.IsUniqueConstraintViolation();
    }

    /// <summary>True when the server reported error number <paramref name="number"/>.</summary>
    public static bool IsSqlError(this SqlException e, int number) => e.Number == number;

    private static bool IsUniqueConstraintViolation(this DbException e)
    {
        // 2601 and 2627 are SQL Server's duplicate-key errors for a unique index and a unique or
        // primary-key constraint.
        return e is SqlException sqlException &&
               sqlException.Number is 2601 or 2627;
    }
}
