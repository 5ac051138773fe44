// Stand-in for MAUI's BlazorWebView (Microsoft.AspNetCore.Components.WebView.Maui), which no
// registry here serves: the view that MainPage.xaml declares, holding its host page and root
// components, and the service registrations that MauiProgram calls. BrowserWebView shows it.
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.AspNetCore.Components.WebView.Maui")]

namespace Microsoft.AspNetCore.Components.WebView.Maui
{
    public class BlazorWebView : View
    {
        public string? HostPage { get; set; }

        public IList<RootComponent> RootComponents { get; } = new List<RootComponent>();
    }

    public class RootComponent
    {
        public string? Selector { get; set; }

        public Type? ComponentType { get; set; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class BlazorWebViewServiceCollectionExtensions
    {
        public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services)
        {
            return services.AddBlazorWebView();
        }

        /// <summary>
        /// The browser that shows the page always has its own developer tools, so nothing is to be switched on.
        /// </summary>
        public static IServiceCollection AddBlazorWebViewDeveloperTools(this IServiceCollection services)
        {
            return services;
        }
    }
}
