using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using System.Reflection;
using Blazored.Modal;

#nullable disable
namespace ControllerKeyMapper.Components
{
    /// <summary>
    /// Root component: wraps the router in the cascading modal so any routed page can open modals.
    /// </summary>
    public class Routes : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CascadingBlazoredModal>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.Router>(2);
                // Routes are discovered from the assembly that contains MauiProgram.
                __builder2.AddComponentParameter(3, "AppAssembly", RuntimeHelpers.TypeCheck<Assembly>((typeof(MauiProgram).Assembly)));
                __builder2.AddAttribute(4, "Found", (RenderFragment<global::Microsoft.AspNetCore.Components.RouteData>)((routeData) => (__builder3) => {
            __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.RouteView>(5);
            __builder3.AddComponentParameter(6, "RouteData", RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.RouteData>(routeData));
            __builder3.AddComponentParameter(7, "DefaultLayout", RuntimeHelpers.TypeCheck<global::System.Type>(typeof(global::ControllerKeyMapper.Components.Layout.MainLayout)));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(8, "\r\n            ");
            // After navigation, focus moves to the page's first h1 element.
            __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.FocusOnNavigate>(9);
            __builder3.AddComponentParameter(10, "RouteData", RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.RouteData>(routeData));
            __builder3.AddComponentParameter(11, "Selector", "h1");
            __builder3.CloseComponent();
        }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
namespace ControllerKeyMapper.Components
{
    /// <summary>
    /// Empty component; it renders nothing.
    /// </summary>
    public class _Imports : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
namespace ControllerKeyMapper.Components.Layout
{
    /// <summary>
    /// Page layout rendering the routed page's Body inside div.page, main and article.
    /// </summary>
    public class MainLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "page");
            // This attribute scopes the layout's isolated CSS to these elements, so it must match
            // the stylesheet's scope identifier.
            __builder.AddAttribute(2, "b-jd6omx18ni");
            __builder.OpenElement(3, "main");
            __builder.AddAttribute(4, "b-jd6omx18ni");
            __builder.OpenElement(5, "article");
            __builder.AddAttribute(6, "class", "content px-4");
            __builder.AddAttribute(7, "b-jd6omx18ni");
            __builder.AddContent(8, Body);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
#pragma warning restore 1591
