/*
 * Converts an ODP definition's fields into FieldInfo records, keeping field order and splitting
 * each field's selections into single values and ranges.
 */
using System.Collections.Generic;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Extractors.Odp;
using Wellano.Persistence.Infos;

namespace Wellano.Runtime
{
    public static class OdpDefinitionExtensions
    {
        public static NamedList<FieldInfo> GetFieldInfos(this OdpDefinition odpDefinition)
        {
            var fields = odpDefinition.Fields;
            var count = fields.Count;
            // Capacity is preset to the field count because exactly one entry is added per field.
            var list = new NamedList<FieldInfo>(count);

            for (var i = 0; i < count; i++)
            {
                var field = fields[i];
                var selections = field.Selections;
                var svsList = new List<SingleValueSelectionInfo>();
                var rvsList = new List<RangeValueSelectionInfo>();

                // Selections that are neither single values nor value ranges are dropped. A field
                // with no selections still gets an entry with two empty lists.
                foreach (var selection in selections)
                {
                    if (selection is SingleValueSelection svs)
                    {
                        svsList.Add(new(svs.Value));
                    }
                    else if(selection is ValueRangeSelection vrs)
                    {
                        rvsList.Add(new(vrs.LowerValue, vrs.UpperValue));
                    }
                }

                var dto = new FieldInfo(field.Name, svsList, rvsList);
                list.Add(dto);
            }

            return list;
        }
    }
}
