using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
/// <summary>
/// The result carries both outcome and reason, so a rejected password can be explained without
/// exceptions.
/// </summary>
public interface IPasswordValidator {
    /// <summary>
    /// Validates a password and provides detailed error if any.
    /// </summary>
    /// <param name="password">The password to validate</param>
    /// <returns>
    /// True if valid; otherwise, a tuple of (false, a error string ) that indicate 
    /// the part of the password that fails validation.
    /// </returns>
    ValueResult<bool, string> ValidatePassword(string password);
}
