namespace CALDAFEN.PlayerUI.SDK.Core.Models;
/// <summary>
/// Carries either a value or a list of errors, with the implicit conversions below.
/// </summary>
public record ValueResult<TValue, TError>
{
    public TValue? Value { get; set; }
    public List<TError> Errors { get; set; } = new List<TError>();
    /// <summary>
    /// True when the call reported no errors.
    /// </summary>
    public bool Success => Errors.Count == 0;

    // I assume these implicit operators allow on method to return a the two different types 
    public static implicit operator TValue?(ValueResult<TValue, TError> result) => result.Value;
    /// <summary>
    /// Lets a method return a bare value, which gives a result with no errors.
    /// </summary>
    public static implicit operator ValueResult<TValue, TError>(TValue? value) => new ValueResult<TValue, TError> { Value = value };
    public static implicit operator ValueResult<TValue, TError>(List<TError> errors) => new ValueResult<TValue, TError> { Errors = errors };
}
