#pragma warning disable 1591
// This code was generated from a template.
//
//     Manual changes to this file may cause unexpected behavior in your application.
//     Manual changes to this file will be overwritten if the code is regenerated.

using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Linq;
namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    /// <summary>Represents a pick in a wager, including event, market, and odds details.</summary>
    /// <remarks>Used for wager placement and validation.</remarks>
    public partial record WagerPick
    {
        public int EventId { get; set; }
    
        public int FixtureId { get; set; }
    
        public global::CALDAFEN.PlayerUI.SDK.DTO.Types.MarketType MarketType { get; set; }
    
        public int PeriodNumber { get; set; }
    
        public global::CALDAFEN.PlayerUI.SDK.DTO.Types.OddSide Side { get; set; }
    
        /// <summary>
        /// Unsigned, so it never holds a negative index.
        /// </summary>
        public ushort Index { get; set; }
    
        /// <summary>
        /// Null when the pick names no contestant.
        /// </summary>
        public ulong? ContestantId { get; set; }
    
        /// <summary>
        /// Null when the market carries no line value.
        /// </summary>
        public decimal? Line { get; set; }
    
        public float TeaserPoints { get; set; }
    
        /// <summary>
        /// Price of the pick as a whole number.
        /// </summary>
        public int Price { get; set; }
    
        /// <summary>
        /// Decimal avoids binary rounding on money.
        /// </summary>
        public decimal Amount { get; set; }
    
        /// <summary>
        /// The default! initializer on a float only sets it to zero.
        /// </summary>
        public float PointsPurchased { get; set; } = default!;
    
        public global::CALDAFEN.PlayerUI.SDK.DTO.Types.PitcherActionType PitcherAction { get; set; }
    
        public int RoundRobinCombinations { get; set; }
    
        public bool UseFreePlay { get; set; }
    
        /// <summary>
        /// Stored as a raw byte rather than an enum, so accepted values are not checked here.
        /// </summary>
        public byte RiskOrWinType { get; set; }
    }
}
#pragma warning restore 1591
