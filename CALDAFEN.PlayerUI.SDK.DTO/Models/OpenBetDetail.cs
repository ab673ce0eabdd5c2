/*
 * Describes one game line inside an OpenBet's BetDetails; its non-nullable strings start as null
 * until assigned.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record OpenBetDetail()
{
    public int IdGame { get; set; }
    public DateTime GameDateTime { get; set; }
    public string IdSport { get; set; } = null!;
    public string DetailDescription { get; set; } = null!;
    public string DetailDescriptionLang { get; set; } = null!;
    public int ShortGame { get; set; }
    public int PitcherChange { get; set; }
}
