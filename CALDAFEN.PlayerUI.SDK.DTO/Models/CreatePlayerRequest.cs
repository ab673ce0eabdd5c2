/*
 * Holds the details for creating a player as a mutable record; every string property starts empty,
 * so a fresh request has no null strings.
 */
using System;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    public record CreatePlayerRequest
    {
        /// <summary>Playse unique identification in the book</summary>
        public string Key { get; set; } = String.Empty;
        public string Name { get; set; } = String.Empty;
        public string LastName { get; set; } = String.Empty;
        public string Address { get; set; } = String.Empty;
        public string City { get; set; } = String.Empty;
        public string State { get; set; } = String.Empty;
        public string Phone { get; set; } = String.Empty;
        public string Email { get; set; } = String.Empty;
        /// <summary>
        /// Defaults to 1 when left unset, as does IdCurrency below.
        /// </summary>
        public short IdSource { get; set; } = 1;
        public string Password { get; set; } = String.Empty;
        public int IdCurrency { get; set; } = 1;
    }
}
