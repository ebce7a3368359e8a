/*
 * RFCFunction that takes its definition from a recorded request file and empties its tables and
 * table-valued exports so no recorded rows remain. On Execute it loads the recorded response file
 * over the same parameters. XmlR3Connection.CreateFunction supplies both file paths.
 */
using System.Linq;
using ERPConnect;
using Wellano.Common;

namespace Wellano.Extractors.Common
{
    public class XmlRFCFunction : RFCFunction
    {
        private readonly string returnedFilePath;

        public XmlRFCFunction(XmlR3Connection connection, string functionName, string sentFilePath, string returnedFilePath)
            : base(connection, functionName)
        {
            if (string.IsNullOrWhiteSpace(returnedFilePath))
            {
                throw new ArgumentNullOrEmptyException(nameof(returnedFilePath));
            }

            LoadFromXML(sentFilePath);
            // Clearing happens after the request is loaded, so only its structure is kept and
            // callers fill the rows themselves.
            ClearTables();
            this.returnedFilePath = returnedFilePath;
        }

        private void ClearTables()
        {
            foreach (RFCTable tbl in Tables)
            {
                tbl.Clear();
            }

            foreach (RFCParameter export in Exports.Where(e => e.ParamValue is RFCTable))
            {
                ((RFCTable)export.ParamValue).Clear();
            }
        }

        public override void Execute()
        {
            // Loading the response replaces parameter values with the recorded results; no system
            // is contacted.
            LoadFromXML(returnedFilePath);
        }
    }
}
