/*
 * Turns each incoming body segment into zero or more decoded segments; Reset is there for reuse.
 */
using System;
using System.Collections.Generic;

namespace Wellano.Web;

public interface IHttpBodyReader
{
    IEnumerable<ArraySegment<byte>> Decode(ArraySegment<byte> data);
    void Reset();
}
