/*
 * Represents one priced selection on a market and derives its display text, lock and open state,
 * and identity. Equality, hashing and ordering all rest on one hash of market id, contestant id,
 * side and index. Two odds that differ only in price, line or status therefore count as the same
 * odd.
 */
using System;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using OddSide = CALDAFEN.PlayerUI.ClientsCore.Events.Enums.OddSide;
using OddStatus = CALDAFEN.PlayerUI.ClientsCore.Events.Enums.OddStatus;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public record Odd : IComparable<Odd>
{
    public ushort Index { get; set; }
    public ulong? ContestantId { get; set; }
    public decimal? Line { get; set; }
    public int? Price { get; set; }
    public OddSide Side { get; set; }
    public OddStatus Status { get; set; }
    public string DSpId { get; set; }
    public int? DGtId { get; set; }
    public Contestant? Contestant { get; set; }
    public ulong? MarketId { get; set; }
    public Market? Market { get; set; }
    public int? FromRelatedEventId { get; set; }

    public string LineDisplayValue
    {
        get
        {
            // Over and Under prefix "O " or "U " to the unsigned line. Home and Away show "PK" for
            // a zero line and a signed line otherwise. The outer ?? turns any null result into an
            // empty string.
            return Side switch
            {
                OddSide.Over => "O " + Line.GetLineFormattedString(),
                OddSide.Under => "U " + Line.GetLineFormattedString(),
                OddSide.Home => Line == 0 ? "PK" : Line.GetSignedLineFormattedString() ?? "",
                OddSide.Away => Line == 0 ? "PK" : Line.GetSignedLineFormattedString() ?? "",
                _ => Line.GetSignedLineFormattedString(),
            } ?? "";
        }
    }

    public bool Locked => Price == null || Status == OddStatus.Off;
    public int PriceVariation { get; set; }
    public decimal LineVariation { get; set; }
    public PitcherActionType PitcherActionType { get; set; }

    public bool IsOpen() => Price != null && Status == OddStatus.On;
    /// <summary>
    /// A price passes only at 100 or above, or -100 or below: 150 and -110 pass, while 99 and -50
    /// fail. A null price matches neither pattern and gives false.
    /// </summary>
    public bool IsValid() => Price is >= 100 or <= -100;

    public virtual bool Equals(Odd? other) => IsEqualTo(other);

    /// <summary>
    /// Returns 0 for an equal odd and -1 for null. Different odds are ordered by the same hash that
    /// equality uses, so the order carries no meaning but is consistent both ways.
    /// </summary>
    public int CompareTo(Odd? other)
    {
        if (other == null)
        {
            return -1;
        }

        if (!IsEqualTo(other))
        {
            return GetHashCode().CompareTo(other.GetHashCode());
        }

        return 0;
    }

    /// <summary>
    /// When other is null, other?.GetHashCode() is null and the comparison gives false.
    /// </summary>
    private bool IsEqualTo(Odd? other) => GetHashCode() == other?.GetHashCode();
    /// <summary>
    /// Price, Line and Status are left out, so an updated price keeps the same identity.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(MarketId, ContestantId, Side, Index);

    public BuyPoints? BuyPoints { get; set; }
    public BuyPoints? BuyPointsParlay { get; set; }

}
