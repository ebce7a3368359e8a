/*
 * Transport shape of a table with its display name and fields.
 */
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Apps
{
    public record TableDto(string Id, string Display, IList<FieldDto> Fields);
}
