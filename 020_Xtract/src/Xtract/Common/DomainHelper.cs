/*
 * Answers two Windows network questions. It reports whether this machine is joined to a domain,
 * asking NetGetJoinInformation once and caching the answer. It also builds a service principal
 * name for a host from that host's DNS-resolved name.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace Xtract.Common
{
  public static class DomainHelper
  {
    /// <summary>
    /// Join status that NetGetJoinInformation reports for a domain member.
    /// </summary>
    private const int NetSetupDomainName = 3;

    public static bool IsInDomain()
    {
      // Only a successful call fills the cache. A failing call stores nothing and throws
      // Win32Exception again on each later call.
      if (DomainHelper.isInDomain.HasValue)
      {
        return DomainHelper.isInDomain.Value;
      }
      IntPtr namebuffer = IntPtr.Zero;
      try
      {
        int bufferType;
        int netJoinInformation = NativeMethods.NetGetJoinInformation((string) null, out namebuffer, out bufferType);
        if (netJoinInformation == 0)
        {
          DomainHelper.isInDomain = new bool?(bufferType == NetSetupDomainName);
          return DomainHelper.isInDomain.Value;
        }
        throw new Win32Exception(netJoinInformation);
      }
      finally
      {
        // The buffer is freed even when the call fails and throws.
        if (namebuffer != IntPtr.Zero)
        {
          NativeMethods.NetApiBufferFree(namebuffer);
        }
      }
    }

    public static string? DetectSpn(string hostNameOrAddress)
    {
      checked
      {
        if (string.IsNullOrEmpty(hostNameOrAddress))
        {
          return (string) null;
        }
        string hostName = Dns.GetHostEntry(hostNameOrAddress).HostName;
        string str1 = (string) null;
        int num = hostName.IndexOf('.') + 1;
        if (1 < num && hostName.Length > num)
        {
          str1 = hostName.Substring(num);
        }
        string str2 = "HOST/" + hostName;
        if (!string.IsNullOrEmpty(str1))
        {
          str2 = str2 + "@" + str1.ToUpperInvariant();
        }
        return str2;
      }
    }

    private static bool? isInDomain;
  }
}
