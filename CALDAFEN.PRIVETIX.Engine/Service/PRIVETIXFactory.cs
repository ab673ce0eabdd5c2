/*
 * Creates an events transformer for a profile, runs its configuration step on a thread-pool task,
 * and returns the transformer only when that step reports OK.
 */
using System;
using System.Threading.Tasks;
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Service
{
    public class PRIVETIXFactory : IDTLFactory
    {
        public async Task<EventsTransformation> GetEventsTransformer(UserProfile profiles)
        {
            if (profiles == null)
            {
                throw new ArgumentNullException(nameof(profiles));
            }
            Response response;
            try
            {
                EventsTransformation eventsTransformer = new(profiles);
                response = await Task.Run(() =>
                {
                    return eventsTransformer.SetConfig();
                });
                if (response.StatusCode == StatusCode.OK)
                {
                    return eventsTransformer;
                }
                else
                {
                    // Any other status becomes a plain Exception whose message is the status in
                    // brackets followed by the description.
                    throw new Exception($"[{response.StatusCode}]{response.Description}");
                }
            }
            catch
            {
                // A bare throw rethrows with the original stack trace intact.
                throw;
            }
        }

    }
}
