namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

/// <summary>
/// Groups DTOs under a documentation heading; nothing reads it at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class EpicAttribute : Attribute
{
    public string EpicName { get; set; } = string.Empty;
}
