/*
 * Record holding one decimal amount per wager kind, from side and total to teasers and reverses,
 * alongside an integer game type id and a string sport id.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record GameTypeLimits
{
    public int IdGameType { get; set; }

    public string IdSport { get; set; }

    public decimal Side { get; set; }

    public decimal Total { get; set; }

    public decimal MoneyLIne { get; set; }

    public decimal Parlays { get; set; }

    public decimal Teasers { get; set; }

    public decimal IfBets { get; set; }

    public decimal Reverses { get; set; }

    public decimal Related { get; set; }
}
