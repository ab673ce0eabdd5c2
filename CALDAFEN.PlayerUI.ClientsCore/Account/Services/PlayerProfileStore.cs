/*
 * Keeps the current UserProfile in memory; LineProfile stays null until SetLineProfile is first
 * called, and each later call replaces it.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services;
public class PlayerProfileStore : ILineProfileStore
{
    public UserProfile? LineProfile { get; private set; }

    public void SetLineProfile(UserProfile playerProfile)
    {
        LineProfile = playerProfile;
    }
}
