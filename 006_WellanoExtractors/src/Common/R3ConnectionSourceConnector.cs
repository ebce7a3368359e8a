/*
 * Opens a separate connection for each Connect call by cloning the stored connection and opening
 * the clone, so the stored instance itself is never opened here.
 */
using ERPConnect;

namespace Wellano.Extractors.Common;
public class R3ConnectionSourceConnector : ISourceConnector
{
    private R3Connection cs;

    public R3ConnectionSourceConnector(R3Connection instance)
    {
        cs = instance;
    }

    public IR3Connection Connect()
    {
        var newCS = cs.Clone();
        newCS.Open();
        return newCS;
    }
}
