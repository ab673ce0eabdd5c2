/*
 * Carries either a value or a list of errors. Implicit conversions let methods return a plain
 * value or an error list directly, and let callers assign the result straight to a value.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Global.Models;

public record ValueResult<TValue, TError>
{
    public TValue? Value { get; set; }
    public List<TError> Errors { get; set; } = new();
    /// <summary>
    /// Success depends only on Errors, so a null Value with no errors still counts as success.
    /// </summary>
    public bool Success => Errors.Count == 0;

    public static implicit operator TValue?(ValueResult<TValue, TError> result)
    {
        return result.Value;
    }

    public static implicit operator ValueResult<TValue, TError>(TValue value)
    {
        return new ValueResult<TValue, TError> { Value = value };
    }

    public static implicit operator ValueResult<TValue, TError>(List<TError> errors)
    {
        return new ValueResult<TValue, TError> { Errors = errors };
    }
}
