using Microsoft.Extensions.DependencyInjection;

namespace CALDAFEN.PRIVETIX.Engine.Service.Extensions;
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers PRIVETIXFactory as one shared instance for the container's lifetime.
    /// </summary>
    public static IServiceCollection AddPRIVETIXEngineServices(this IServiceCollection services)
    {
        return services.AddSingleton<IDTLFactory, PRIVETIXFactory>();
    }
}
