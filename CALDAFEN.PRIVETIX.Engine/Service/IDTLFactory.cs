using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using System.Threading.Tasks;

namespace CALDAFEN.PRIVETIX.Engine.Service
{
    /// <summary>
    /// Definition of methods used by PRIVETIXFactory implementation
    /// </summary>
    public interface IDTLFactory
    {
        /// <summary>
        /// This method converts the Odds from a Competition to a profile (ex: SSB) and applies the desired Price and Line Groups
        /// </summary>
        /// <param name="profiles"></param>
        Task<EventsTransformation> GetEventsTransformer(UserProfile profiles);
    }
}
