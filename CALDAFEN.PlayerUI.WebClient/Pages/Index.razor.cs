/*
 * Maps the site root to a page whose only content is the shared home page component, with nothing
 * else added around it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CALDAFEN.PlayerUI.ClientsCore.CommonPages.Components;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

[Route("/")]
public class Index : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HomePageComponent>(0);
        builder.CloseComponent();
    }
}
