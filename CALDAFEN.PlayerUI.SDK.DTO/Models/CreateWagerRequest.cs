using System;
using System.Collections.Generic;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    public record CreateWagerRequest
    {
        /// <summary>Transaction unique identification/</summary>
        public Guid IdTransaction { get; set; }
        /// <summary>Player unique identification in the book</summary>
        public int IdPlayer { get; set; }
        /// <summary>For fill wager transaction type. The wager id is use it as reference for the fill operation</summary>
        public int FillIdWager { get; set; } = -1;
        public CWagerType WagerType { get; set; }
        public byte OpenSpots { get; set; }
        /// <summary>
        /// Starts as an empty list, so an unset request carries no picks rather than null.
        /// </summary>
        public List<WagerPick> Picks { get; set; } = new List<WagerPick>();
        /// <summary>
        /// Defaults to 1 when the caller does not set it.
        /// </summary>
        public byte RiskWin { get; set; } = 1;
        /// <summary>Indicate how to handle a changes in the wager</summary>
        public ChangesType AcceptChanges { get; set; }
        /// <summary>Used for parley into a teaser</summary>
        public int IdWagerType { get; set; } = -1;
        /// <summary>Indicate that the wager is inserted in live mode."/&gt;</summary>
        public bool IsLive { get; set; }

    }
}
