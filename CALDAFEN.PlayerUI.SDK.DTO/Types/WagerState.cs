/*
 * States 0 to 4, where Received is zero, so an unset state reads Received.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum WagerState
{
    Received = 0,
    Starting,
    Validated,
    Completed,
    Invalid,
}
