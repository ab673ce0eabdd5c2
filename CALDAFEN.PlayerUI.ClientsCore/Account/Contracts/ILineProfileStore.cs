/*
 * Contract holding one line profile, replaced through SetLineProfile and read through LineProfile.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

public interface ILineProfileStore
{
    UserProfile LineProfile { get; }

    void SetLineProfile(UserProfile playerProfile);
}
