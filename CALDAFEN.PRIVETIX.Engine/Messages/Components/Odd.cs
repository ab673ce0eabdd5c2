/*
 * Holds one priced outcome of a market, with working and original line and price, and a copy
 * operation that takes the current values as the originals.
 */
using System;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Odd : ICloneable
{
    public ushort Index { get; set; }

    public ulong? ContestantId { get; set; }

    public decimal? Line { get; set; }
    public decimal? OriginalLine { get; set; }

    public int? Price { get; set; }

    public int? OriginalPrice { get; set; }
    public OddSide Side { get; set; }

    public OddStatus Status { get; set; }

    public string DSpId { get; set; }

    public int? DGtId { get; set; }

    /// <summary>
    /// The copy uses Line and Price for both the working and the original values, so the source's
    /// OriginalLine and OriginalPrice are not carried over; DSpId is trimmed of surrounding
    /// whitespace.
    /// </summary>
    public object Clone()
    {
        return new Odd
        {
            Index = Index,
            ContestantId = ContestantId,
            Line = Line,
            OriginalLine = Line,
            Price = Price,
            Side = Side,
            Status = Status,
            DSpId = DSpId?.Trim(),
            DGtId = DGtId,
            OriginalPrice = Price
        };
    }
}
