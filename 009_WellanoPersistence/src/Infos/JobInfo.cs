/*
 * Groups one job's source path, extraction, output stream and caller identity.
 */
using Wellano.Persistence.Core;

using System.IO;
using System.Security.Principal;

namespace Wellano.Persistence.Infos
{
    public record JobInfo(ValidPath SourceName, ExtractionInfo ExtractionInfo, Stream OutputStream, IIdentity Identity);
}
