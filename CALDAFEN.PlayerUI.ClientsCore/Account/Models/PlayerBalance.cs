/*
 * Mutable record of one player's balance figures: a player id, a currency string, double amounts,
 * nullable decimal totals and a long timestamp.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models
{
    public record PlayerBalance
    {
        public int PlayerId { get; set; }
        /// <summary>
        /// No initializer, so this stays null unless set.
        /// </summary>
        public string Currency { get; set; }
        public double AvailableBalance { get; set; }
        public double AmountAtRisk { get; set; }
        public double RealAvailableBalance { get; set; }
        public double CreditLimit { get; set; }
        public double FreePlayAmount { get; set; }
        public double ThisWeek { get; set; }
        public double LastWeek { get; set; }
        public decimal? Running { get; set; }
        public decimal? BonusPoints { get; set; }
        public long TimeStamp { get; set; }
    }
}
