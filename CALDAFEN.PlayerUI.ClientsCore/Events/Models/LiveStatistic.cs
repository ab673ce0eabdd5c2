/*
 * One live statistic value of a given type, tied to a contestant name that defaults to
 * "UNDEFINED".
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public record LiveStatistic
{
    public LiveStatisticType Type { get; set; }

    public String Contestant { get; set; } = "UNDEFINED";

    public Decimal Value { get; set; }
}
