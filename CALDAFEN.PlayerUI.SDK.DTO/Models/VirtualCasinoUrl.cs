using System.Collections.Generic;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

/// <summary>
/// Virtual casino links for desktop and mobile
/// </summary>
public record VirtualCasinoUrl
{
    /// <summary>Gets or sets the desktop URL</summary>
    public string UrlDesktop { get; set; }

    /// <summary>Gets or sets the mobile URL</summary>
    public string UrlMobile { get; set; }
}

/// <summary>
/// Request model for wager posting
/// </summary>
public record WagerCompiled
{
    /// <summary>Gets or sets the wager amount</summary>
    public decimal Amount { get; set; }

    /// <summary>Gets or sets the risk amount</summary>
    public decimal Risk { get; set; }

    /// <summary>Gets or sets the win amount</summary>
    public decimal Win { get; set; }

    /// <summary>Gets or sets the wager type identifier</summary>
    public int IDWT { get; set; }

    /// <summary>Gets or sets the risk/win designation</summary>
    public byte RiskWin { get; set; }

    /// <summary>Gets or sets the round robin combinations (defaults to empty string)</summary>
    public string RoundRobinCombinations { get; set; } = string.Empty;

    /// <summary>Gets or sets the compact combinations (defaults to empty string)</summary>
    public string CompactCombinations { get; set; } = string.Empty;

    /// <summary>Gets or sets the wager details (defaults to empty list)</summary>
    public List<WagerDetail> Details { get; set; } = new();

    /// <summary>Gets or sets the wager type identifier</summary>
    public byte WagerType { get; set; }

    /// <summary>Gets or sets the ticket number (defaults to empty string)</summary>
    public string TicketNumber { get; set; } = string.Empty;

    /// <summary>Gets or sets the teaser can buy half points</summary>
    public int TeaserCanBuyHalf { get; set; }

    /// <summary>Gets or sets the teaser can buy one point</summary>
    public int TeaserCanBuyOne { get; set; }

    /// <summary>Gets or sets the teaser points purchased</summary>
    public float TeaserPointsPurchased { get; set; }

    /// <summary>Gets or sets the wager fill identifier</summary>
    public int FillIdWager { get; set; }
}
