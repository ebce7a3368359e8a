/*
 * Turns an ODP extraction mode into the update-mode text that scripts see.
 */
using Wellano.Extractors.Odp;

namespace Wellano.Runtime
{
    internal class OdpScriptingAdapter
    {
        public string UpdateMode { get; }
        
        public OdpScriptingAdapter(OdpDefinition def) 
        {
            switch (def.ExtractionMode)
            {
                // This guarded case must stay above the plain Delta case: a delta run that
                // transfers data on init reads DeltaInit, and any other delta run reads Init.
                case OdpExtractionMode.Delta when def.TransferDataOnDeltaInit:
                    UpdateMode = "DeltaInit";
                    break;

                case OdpExtractionMode.Delta:
                    UpdateMode = "Init";
                    break;

                case OdpExtractionMode.Full:
                    UpdateMode = "Full";
                    break;

                case OdpExtractionMode.Repeat:
                    UpdateMode = "Recovery";
                    break;

                default:
                    UpdateMode = "Unknown";
                    break;
            }    
        }
    }
}
