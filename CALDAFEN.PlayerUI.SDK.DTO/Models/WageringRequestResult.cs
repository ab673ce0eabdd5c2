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
    /// <summary>Represents the result of a wagering request.</summary>
    /// <remarks>Contains the state of the request and any errors encountered.</remarks>
    public partial record WageringRequestResult
    {
        /// <summary>
        /// Outcome of the wager request, using the WagerState values.
        /// </summary>
        public global::CALDAFEN.PlayerUI.SDK.DTO.Types.WagerState State { get; set; }
    
        /// <summary>
        /// Errors raised by the request. No initializer is given, so this stays null unless a value
        /// is assigned.
        /// </summary>
        public object[] Error { get; set; }
    }
}
#pragma warning restore 1591
