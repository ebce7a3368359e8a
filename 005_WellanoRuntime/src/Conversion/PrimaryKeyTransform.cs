/*
 * Marks result columns as primary keys from the selected column names, copies itself with a
 * separate name set, and maps a missing primary-key record to a NotFoundException.
 */
using System;
using System.Collections.Generic;
using Wellano.Extractors.Common;
using Wellano.Persistence;
using Wellano.Persistence.Error;

namespace Wellano.Runtime.Conversion;

public sealed class PrimaryKeyTransform : ColumnTransformer, INotFound
{
    /// <summary>
    /// Also clears the flag on each column whose name isn't selected.
    /// </summary>
    protected override void TransformColumn(in ResultColumn column, in bool isSelected) =>
        column.IsPrimaryKey = isSelected;

    public PrimaryKeyTransform CopyShallow()
    {
        var transform = new PrimaryKeyTransform();
        if (SelectedColumns != null)
            transform.SelectedColumns = new HashSet<string>(SelectedColumns);

        transform.IsSurrogateKeyEnabled = IsSurrogateKeyEnabled;
        return transform;
    }

    public static NotFoundException NotFound(Exception inner) =>
        NotFoundException.PrimaryKeysNotFound(inner);
}
