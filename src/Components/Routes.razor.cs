/*
 * Builds the app's root UI in code. Routes wraps the Router in CascadingBlazoredModal, so the
 * Blazored modal service reaches every routed page. The Router finds pages in the assembly that
 * contains MauiProgram. When a route matches, RouteView renders the page inside MainLayout, and
 * FocusOnNavigate then moves focus. MainLayout places the page body in nested div, main and
 * article elements. _Imports renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Blazored.Modal;
using ControllerKeyMapper.Components.Layout;

#nullable disable
namespace ControllerKeyMapper.Components
{
    public class Routes : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integer arguments are sequence numbers that the renderer uses to diff trees, so
            // each must stay fixed for its position in the code.
            builder.OpenComponent<CascadingBlazoredModal>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)((modalContent) => {
                modalContent.OpenComponent<Router>(2);
                modalContent.AddComponentParameter(3, "AppAssembly", typeof(MauiProgram).Assembly);
                // Found receives the matched RouteData and returns a fragment that renders that
                // route.
                modalContent.AddAttribute(4, "Found", (RenderFragment<RouteData>)((routeData) => (foundContent) => {
                    foundContent.OpenComponent<RouteView>(5);
                    foundContent.AddComponentParameter(6, "RouteData", routeData);
                    foundContent.AddComponentParameter(7, "DefaultLayout", typeof(MainLayout));
                    foundContent.CloseComponent();
                    foundContent.AddMarkupContent(8, "\r\n            ");
                    foundContent.OpenComponent<FocusOnNavigate>(9);
                    foundContent.AddComponentParameter(10, "RouteData", routeData);
                    // After each navigation, focus moves to the first element that matches h1.
                    foundContent.AddComponentParameter(11, "Selector", "h1");
                    foundContent.CloseComponent();
                }));
                modalContent.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
namespace ControllerKeyMapper.Components
{
    public class _Imports : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
namespace ControllerKeyMapper.Components.Layout
{
    public class MainLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "page");
            builder.AddAttribute(2, "b-jd6omx18ni");
            builder.OpenElement(3, "main");
            builder.AddAttribute(4, "b-jd6omx18ni");
            builder.OpenElement(5, "article");
            builder.AddAttribute(6, "class", "content px-4");
            builder.AddAttribute(7, "b-jd6omx18ni");
            // Body holds the routed page's content, which RouteView passes in through
            // DefaultLayout.
            builder.AddContent(8, Body);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
