/*
 * Keeps only the item name of a ValidPath, read through its ValidPathBase view at construction.
 */
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;

namespace Wellano.Runtime.Scripting
{
    public class SourceScriptAdapter
    {
        public string Name { get; }

        public SourceScriptAdapter(ValidPath inner)
        {
            this.Name = ((ValidPathBase)inner).ItemName;
        }
    }
}
