using System;

namespace ERPConnect
{
    /// <summary>
    /// A function the called module calls back into while it runs. Its imports and tables hold
    /// what the module sends; the handler fills the exports that go back.
    /// </summary>
    public class RFCCallbackFunction : RFCFunction
    {
        private readonly Action<RFCCallbackFunction> handler;

        public RFCCallbackFunction(string name, Action<RFCCallbackFunction> handler)
            : base(name)
        {
            this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        /// <summary>
        /// Runs the handler on the values received.
        /// </summary>
        public override void Execute() => handler(this);
    }
}
