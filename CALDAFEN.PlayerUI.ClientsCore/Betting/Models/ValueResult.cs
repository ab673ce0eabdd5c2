/*
 * Wraps a value with a list of errors, and Success holds while that list is empty. The implicit
 * conversions turn a plain value into an error-free result and a result back into its value.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record ValueResult<TResult, TError>
{
    public required TResult Value { get; set; }

    public bool Success => Errors.Count == 0;

    public List<TError> Errors { get; set; } = [];

    public void AddError(TError error)
    {
        Errors.Add(error);
    }

    public static implicit operator ValueResult<TResult, TError>(TResult value)
    {
        return new ValueResult<TResult, TError> { Value = value };
    }

    public static implicit operator TResult(ValueResult<TResult, TError> value)
    {
        return value.Value;
    }
}
