using System;

// ReSharper disable once CheckNamespace
namespace ERPConnect
{
    /// <summary>
    /// Covers a contiguous run of elements starting at FirstElementIndex, e.g. first 3 with 4
    /// elements gives LastElementIndex 6.
    /// </summary>
    public sealed class IncludeStructure
    {
        private readonly int firstElementIndex;
        private readonly string structureName;
        private int elementsCount;
        private int alignment;

        // BAPI_VENDOR_GETDETAIL / VENDOR_DETAIL / NAMETAB contains an entry with NEXTNAME = "SELECTION" at some point.
        // As this is a reserved word in SQL we need to use an IncludeStructure instead.
        internal IncludeStructure(int firstElementIndex, string structureName)
        {
            // This constructor leaves the count at 0, so LastElementIndex is FirstElementIndex - 1
            // until ElementsCount is set.
            this.firstElementIndex = firstElementIndex;
            this.structureName = structureName;
        }

        // ZPOS_ORDER_CHANGE / Include ZILEDDAT / NAMETAB contains an entry with NEXTNAME = "KALID" with elements [ 1 ; 3 ].
        // No test data is available to determine whether this is valid, or could currently only be a problem when
        // executing SQL.
        public IncludeStructure(int firstElementIndex, string structureName, int elementsCount)
            : this(firstElementIndex, structureName)
        {
            if (elementsCount < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(elementsCount), "value must be greater than 0");
            }

            this.elementsCount = elementsCount;
        }

        public int FirstElementIndex => firstElementIndex;

        public string StructureName => structureName;

        public int ElementsCount
        {
            get => elementsCount;
            // Unlike the public constructor, this setter does not reject counts below 1.
            internal set => elementsCount = value;
        }

        public int LastElementIndex => firstElementIndex + elementsCount - 1;

        internal int Alignment
        {
            get => alignment;
            set => alignment = value;
        }
    }
}
