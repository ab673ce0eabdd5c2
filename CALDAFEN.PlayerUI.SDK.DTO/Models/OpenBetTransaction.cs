/*
 * Holds one transaction; required makes object initializers set Id, Description and Type, though
 * each may still be null.
 */
using System.Diagnostics.CodeAnalysis;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record OpenBetTransaction()
{
    public required string? Id { get; set; }
    public DateTime Date { get; set; }
    public required string? Description { get; set; }
    public int Amount { get; set; }
    public required string? Type { get; set; }
}
