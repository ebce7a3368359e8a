/*
 * Definition for splittable destinations: it builds one bound to a given stream and registers a
 * callback to run when a size limit is reached.
 */
using System.IO;
using Wellano.Persistence.Infos;

namespace Wellano.Connections
{
    public interface ISplittableDestinationDefinition : IDestinationDefinition
    {
        ISplittableDestination NewDestination(DestinationSettingsBase settings, Stream stream);

        void NotifyOnSizeLimitReached(int sizeLimit, System.Action callback);
    }
}
