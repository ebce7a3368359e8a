/*
 * Web server settings built from the fixed base values 8065 and 8165.
 */
using Wellano.Web;

namespace Xtract.Common;

public class DefaultWebServerSettings : XtractWebServerSettings
{
  public DefaultWebServerSettings()
    : base((ushort) 8065, (ushort) 8165)
  {
  }
}
