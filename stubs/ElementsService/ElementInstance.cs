// Stand-in for the integration service SDK's element instance: one configured connection to a
// connector, with the fields the Process Mining core reads.
namespace UiPath.ElementsService.Sdk.Udon.Models;

public class ElementInstance
{
    public string ConnectionId { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public DateTime? CreatedDate { get; set; }

    public DateTime? ModifiedDate { get; set; }

    public bool? Valid { get; set; }

    public bool? Disabled { get; set; }

    public string ElementKey { get; set; } = string.Empty;

    public string Version { get; set; } = string.Empty;
}
