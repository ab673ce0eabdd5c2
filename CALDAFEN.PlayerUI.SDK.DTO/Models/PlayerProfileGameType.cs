/*
 * Per-game-type profile settings, keyed by IdGameType. Most are bools, but FreeHalfPoints,
 * AllowON7CFB, AllowHookUps, AllowBuyPoints and the MaxSameTeam values are ints, so code reading
 * them compares numbers rather than testing flags.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record PlayerProfileGameType
{
    public int IdGameType { get; set; }
    public int FreeHalfPoints { get; set; }
    public bool AllowON3NFL { get; set; }
    public bool AllowOFF3NFL { get; set; }
    public bool AllowON3CFB { get; set; }
    public bool AllowOFF3CFB { get; set; }
    public bool AllowON7NFL { get; set; }
    public bool AllowOFF7NFL { get; set; }
    public int AllowON7CFB { get; set; }
    public bool AllowOFF7CFB { get; set; }
    public int AllowHookUps { get; set; }
    public int AllowBuyPoints { get; set; }
    public bool PL_CheckSameTeam { get; set; }
    /// <summary>
    /// The PL_, TL_ and IL_ prefixes each pair a CheckSameTeam flag with a MaxSameTeam count.
    /// </summary>
    public int PL_MaxSameTeam { get; set; }
    public bool TL_CheckSameTeam { get; set; }
    public int TL_MaxSameTeam { get; set; }
    public bool IL_CheckSameTeam { get; set; }
    public int IL_MaxSameTeam { get; set; }
    public bool PL_UseWideLine { get; set; }
    public bool UseWideLine { get; set; }
    public bool SL_CheckMLnSpread { get; set; }
    public bool PL_CheckMLnSpread { get; set; }
    public bool PL_CheckTOnTU { get; set; }
    public bool TL_CheckTOnTU { get; set; }
    public bool RL_CheckMLnSpread { get; set; }
    public bool RL_CheckTOnTU { get; set; }
}
