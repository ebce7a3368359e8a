using System.Collections.ObjectModel;

namespace ERPConnect
{
    /// <summary>
    /// The rows of a table.
    /// </summary>
    public class RFCStructureCollection : Collection<RFCStructure>
    {
    }
}
