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
    /// <summary>Represents the details of a wager selection.</summary>
    /// <remarks>Contains odds, points, game information, and market details.</remarks>
    public partial record WagerDetail
    {
        /// <summary>List of buy points DTOs.</summary>
        public System.Collections.Generic.List<BuyPointsDto>? BuyPoints { get; set; } = new System.Collections.Generic.List<BuyPointsDto>();
    
        /// <summary>Original odds value.</summary>
        public int OriginalOdds { get; set; }
    
        /// <summary>Original points value.</summary>
        public float OriginalPoints { get; set; }
    
        /// <summary>Date and time of the game.</summary>
        public global::System.DateTime GameDateTime { get; set; }
    
        /// <summary>Home pitcher's name.</summary>
        public string HomePitcher { get; set; } = default!;
    
        /// <summary>Period number.</summary>
        public byte Period { get; set; }
    
        /// <summary>Date of the game.</summary>
        public string GameDate { get; set; } = default!;
    
        /// <summary>Time of the game.</summary>
        public string GameTime { get; set; } = default!;
    
        /// <summary>Visitor pitcher's name.</summary>
        public string VisitorPitcher { get; set; } = default!;
    
        /// <summary>Description of the event.</summary>
        public string EventDescription { get; set; } = default!;
    
        /// <summary>Game type identifier.</summary>
        public int IdGameType { get; set; }
    
        /// <summary>Sport identifier.</summary>
        public string IdSport { get; set; } = default!;
    
        /// <summary>Description in English.</summary>
        public string DescriptionEng { get; set; } = default!;
    
        /// <summary>General description.</summary>
        public string Description { get; set; } = default!;
    
        /// <summary>Previous line description.</summary>
        public string PreviousLineDescription { get; set; } = default!;
    
        /// <summary>Current line description.</summary>
        public string LineDescription { get; set; } = default!;
    
        /// <summary>Description of the versus team.</summary>
        public string VersusTeamDescription { get; set; } = default!;
    
        /// <summary>Team description in English.</summary>
        public string TeamDescriptionEng { get; set; } = default!;
    
        /// <summary>Team description.</summary>
        public string TeamDescription { get; set; } = default!;
    
        /// <summary>Indicates if it is a money line.</summary>
        public bool IsMLine { get; set; }
    
        /// <summary>Event identifier.</summary>
        public short IdEvent { get; set; }
    
        /// <summary>Description of the parent event.</summary>
        public string VersusParentDescription { get; set; } = default!;
    
    
    }
}
#pragma warning restore 1591
