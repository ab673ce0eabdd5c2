/*
 * One player's balance figures in one currency. The amounts are doubles, while Running and
 * BonusPoints are nullable decimals and may be absent.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record PlayerBalance
{
    public int PlayerId { get; set; }
    public string Currency { get; set; } = string.Empty;
    public double AvailableBalance { get; set; }
    public double AmountAtRisk { get; set; }
    public double RealAvailableBalance { get; set; }
    public double CreditLimit { get; set; }
    public double FreePlayAmount { get; set; }
    public double ThisWeek { get; set; }
    public double LastWeek { get; set; }
    public decimal? Running { get; set; }
    public decimal? BonusPoints { get; set; }
    public long TimeStamp { get; set; }
}
