/*
 * Carries a single table id for a connected-fields request.
 */
namespace UiPath.TelsaVel.Core.Apps;

public record ConnectedFieldsRequestDto(string TableId);
