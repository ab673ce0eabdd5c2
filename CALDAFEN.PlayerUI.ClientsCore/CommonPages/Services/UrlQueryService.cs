/*
 * An empty implementation of the query-string service; it adds no behaviour.
 */
using CALDAFEN.PlayerUI.ClientsCore.CommonPages.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.CommonPages.Services;

public class UrlQueryService : IUrlQueryService
{
}
