/*
 * Groups compiled wager details with if-bet risk and win amounts, free-play values and flags in
 * one mutable record.
 */
using System.Collections.Generic;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record WagerSlip
{
    public bool UseFreePlayAvailable { get; set; }
    public string SecurityCode { get; set; } = string.Empty;

    public decimal IfBetRisk { get; set; }

    public decimal IfBetWin { get; set; }

    /// <summary>
    /// Starts empty, not null. Record equality compares this list by reference, not by its items.
    /// </summary>
    public List<WagerCompiled> Details { get; set; } = [];

    public decimal FreePlayAvailable { get; set; }

    public bool IfBetAskAmount { get; set; }

    public bool Confirm { get; set; }
}
