/*
 * Holds an integer code and optional info text, compared by value as a record.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record MetadataResponse
{
    public int Code { get; set; }

    public string? Info { get; set; }
}
