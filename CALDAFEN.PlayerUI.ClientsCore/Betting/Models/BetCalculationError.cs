/*
 * Describes a failed bet-amount check as an error code string, an optional readable description,
 * the values the check used, and the side (risk or win) it concerns. Each code constant is built
 * with nameof, so its value equals its own identifier. The nested DefaultErrors factories build
 * the standard errors. Each one pairs a code with a description and puts the limit or exception
 * message into Parameters as a single element. The side defaults to Risk unless the caller passes
 * another value.
 */
using System.Diagnostics.CodeAnalysis;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record BetCalculationError
{
    public required string Error { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// Defaults to an empty array so readers can enumerate it without a null check; the factories
    /// box the limit value into it as an object.
    /// </summary>
    public object[] Parameters { get; set; } = [];
    public BetCalculationErrorSide Side { get; set; }

    /// <summary>
    /// Holds only string constants, for example MAX_RISK_EXCEEDED has the value
    /// "MAX_RISK_EXCEEDED", so codes compare as plain strings against BetError.ErrorCode.
    /// </summary>
    public struct ErrorCodes
    {
        public const string GENERAL_ERROR = nameof(GENERAL_ERROR);
        public const string MAX_RISK_EXCEEDED = nameof(MAX_RISK_EXCEEDED);
        public const string MIN_RISK_EXCEEDED = nameof(MIN_RISK_EXCEEDED);
        public const string MAX_WIN_EXCEEDED = nameof(MAX_WIN_EXCEEDED);
        public const string MIN_WIN_EXCEEDED = nameof(MIN_WIN_EXCEEDED);
        public const string MAX_RISK_PARLAY_TEASER = nameof(MAX_RISK_PARLAY_TEASER);
        public const string MAX_RISK_ROUND_ROBIN = nameof(MAX_RISK_ROUND_ROBIN);
    }

    public struct DefaultErrors
    {
        /// <summary>
        /// The exception message goes both into the description text and, alone, into Parameters,
        /// so a consumer can show it without parsing the description.
        /// </summary>
        public static BetCalculationError GeneralError(Exception ex, BetCalculationErrorSide errorSide = BetCalculationErrorSide.Risk)
        {
            return new BetCalculationError
            {
                Error = ErrorCodes.GENERAL_ERROR,
                Description = $"An exception was thrown on the bet calculation process. The exception messages says: {ex.Message}",
                Parameters = [ex.Message],
                Side = errorSide
            };
        }
        /// <summary>
        /// The caller's string array is assigned directly to the object[] Parameters through array
        /// covariance, so the caller's array becomes the stored one.
        /// </summary>
        public static BetCalculationError GeneralError(string description, string[] parameters, BetCalculationErrorSide errorSide = BetCalculationErrorSide.Risk)
        {
            return new BetCalculationError
            {
                Error = ErrorCodes.GENERAL_ERROR,
                Description = description,
                Parameters = parameters,
                Side = errorSide
            };
        }

        /// <summary>
        /// For example, maxWager 500 yields Description "The risk amount should be lesser than 500"
        /// and Parameters [500m], with Side Risk unless overridden.
        /// </summary>
        public static BetCalculationError MaxRiskExceeded(decimal maxWager, BetCalculationErrorSide errorSide = BetCalculationErrorSide.Risk)
        {
            return new BetCalculationError
            {
                Error = ErrorCodes.MAX_RISK_EXCEEDED,
                Description = $"The risk amount should be lesser than {maxWager}",
                Parameters = [maxWager],
                Side = errorSide
            };
        }

        public static BetCalculationError MinRiskExceeded(decimal minWager, BetCalculationErrorSide errorSide = BetCalculationErrorSide.Risk)
        {
            return new BetCalculationError
            {
                Error = ErrorCodes.MIN_RISK_EXCEEDED,
                Description = $"The risk amount should be greater than {minWager}",
                Parameters = [minWager],
                Side = errorSide
            };
        }

        /// <summary>
        /// The message refers to the win amount, but the side still defaults to Risk, so callers
        /// flagging the win field must pass Win explicitly.
        /// </summary>
        public static BetCalculationError MaxToWinExceeded(decimal maxWager, BetCalculationErrorSide errorSide = BetCalculationErrorSide.Risk)
        {
            return new BetCalculationError
            {
                Error = ErrorCodes.MAX_WIN_EXCEEDED,
                Description = $"The win amount should be lesser than {maxWager}",
                Parameters = [maxWager],
                Side = errorSide
            };
        }

        public static BetCalculationError MinToWinExceeded(decimal minWager, BetCalculationErrorSide errorSide = BetCalculationErrorSide.Risk)
        {
            return new BetCalculationError
            {
                Error = ErrorCodes.MIN_WIN_EXCEEDED,
                Description = $"The win amount should be greater than {minWager}",
                Parameters = [minWager],
                Side = errorSide
            };
        }

        /// <summary>
        /// Same shape as MaxRiskExceeded but with its own code, so a consumer can tell this limit
        /// apart by Error alone.
        /// </summary>
        public static BetCalculationError MaxRiskParlayTeaser(decimal value, BetCalculationErrorSide errorSide = BetCalculationErrorSide.Risk)
        {
            return new BetCalculationError
            {
                Error = ErrorCodes.MAX_RISK_PARLAY_TEASER,
                Description = $"The risk amount for a parlay or teaser should be lesser than {value}",
                Parameters = [value],
                Side = errorSide
            };
        }

        public static BetCalculationError MaxRiskRoundRobin(decimal value, BetCalculationErrorSide errorSide = BetCalculationErrorSide.Risk)
        {
            return new BetCalculationError
            {
                Error = ErrorCodes.MAX_RISK_ROUND_ROBIN,
                Description = $"The risk amount for a round robin should be lesser than {value}",
                Parameters = [value],
                Side = errorSide
            };
        }
    }
}
