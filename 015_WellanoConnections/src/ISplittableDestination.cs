/*
 * A destination written in parts; PreparePart supplies each part's stream.
 */
using System;
using System.IO;

namespace Wellano.Connections
{
    public interface ISplittableDestination : IDestination, IDisposable
    {
        void PreparePart(Stream outputStream);

        void FinalizePart();
    }
}
