/*
 * Gathers the outcome of calculating one bet: the computed risk and win amounts plus any errors.
 * Success is derived and stays true only while Errors is empty. AddError both records an error
 * here and passes a converted BetError to the bet.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record BetCalculationResult<TBet> where TBet : Bet
{
    public bool Success
    {
        get => Errors.Count == 0;
    }
    public required TBet Bet { get; set; }

    public decimal Risk { get; set; }
    public decimal Win { get; set; }
    public List<BetCalculationError> Errors { get; set; } = [];

    public void AddError(BetCalculationError error)
    {
        Errors.Add(error);

        // Any side other than Win maps to Risk.
        var betError = new BetError()
        {
            ErrorCode = error.Error,
            ErrorMessage = error.Description,
            ErrorParameters = error.Parameters,
            Side = error.Side == BetCalculationErrorSide.Win ? Enums.BetErrorSide.Win : Enums.BetErrorSide.Risk
        };

        Bet.SetErrorState(betError);
    }
}
