/*
 * Exposes an ERPConnect parameter's ParamValue as T: reads cast the stored object, and writes
 * store the value unchanged.
 */
using ERPConnect;

namespace Wellano.Extractors.Common.Rfc;

public class RfcParameter<T>
{
    private readonly RFCParameter objectParameter;

    public RfcParameter(in RFCParameter objectParameter)
    {
        this.objectParameter = objectParameter;
    }

    public T Value
    {
        get
        {
            return (T)objectParameter.ParamValue!;
        }

        set
        {
            objectParameter.ParamValue = value;
        }
    }
}
