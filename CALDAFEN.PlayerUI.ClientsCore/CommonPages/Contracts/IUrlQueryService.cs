namespace CALDAFEN.PlayerUI.ClientsCore.CommonPages.Contracts;

/// <summary>
/// Query-string access for pages; no member is used yet.
/// </summary>
public interface IUrlQueryService
{
}
