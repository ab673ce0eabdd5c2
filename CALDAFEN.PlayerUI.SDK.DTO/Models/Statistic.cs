/*
 * Holds one typed statistic value for a contestant, stored as a decimal.
 */
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record Statistic {
    public StatisticType Type { get; set; }
    public string Contestant { get; set; } = "UNDEFINED";
    public decimal Value { get; set; }
}
