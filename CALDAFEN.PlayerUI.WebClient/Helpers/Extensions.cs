/*
 * Registers Blazored local storage along with a transient secure storage service and a scoped
 * storage sync coordinator, and returns the same collection so calls can be chained.
 */
using Blazored.LocalStorage;
using Microsoft.Extensions.DependencyInjection;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Services;
using CALDAFEN.PlayerUI.WebClient.Services;

namespace CALDAFEN.PlayerUI.WebClient.Helpers;

public static class Extensions
{
	public static IServiceCollection AddBasicSecureLocalStorage(this IServiceCollection services)
	{
		services.AddBlazoredLocalStorage();
		services.AddTransient<ISecureStorageService, BasicSecureStorageService>();
		services.AddScoped<IStorageSyncCoordinator, StorageSyncCoordinator>();

		return services;
	}
}
