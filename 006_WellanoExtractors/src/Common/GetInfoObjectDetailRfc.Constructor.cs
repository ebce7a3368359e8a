namespace Wellano.Extractors.Common
{
    using ERPConnect;
    using Wellano.Logging;

    public partial class GetInfoObjectDetailRfc
    {
        /// <summary>
        /// Asks for the active version of the named InfoObject.
        /// </summary>
        private GetInfoObjectDetailRfc(string infoObjectName, RFCFunction rfcFunction, ILog logger)
            : base(rfcFunction, null, logger)
        {
            this.infoObjectName = infoObjectName;
            this.logger = logger;
            rfcFunction.Exports[InfoObject].ParamValue = infoObjectName;
        }
    }
}
