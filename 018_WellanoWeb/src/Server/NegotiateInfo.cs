/*
 * Immutable record of a Windows identity, the service principal name it belongs to, and the time
 * it stops being valid.
 */
using System;
using System.Security.Principal;

namespace Wellano.Web.Server
{
    public readonly struct NegotiateInfo
    {
        public WindowsIdentity Identity { get; }
        public string Spn { get; }
        public DateTime Expiry { get; }

        /// <summary>
        /// DateTime comparison ignores Kind, so an Expiry given in UTC is compared as if it were
        /// local time.
        /// </summary>
        public bool IsExpired => DateTime.Now > Expiry;

        public NegotiateInfo(WindowsIdentity identity, string spn, DateTime expiry)
        {
            Spn = spn;
            Identity = identity;
            Expiry = expiry;
        }
    }
}
