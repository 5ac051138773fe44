/*
 * Builds the app, asks IApplication for a window and checks its height and that its page hosts a
 * BlazorWebView loading index.html, with Routes as its only root component on #app.
 */
using ControllerKeyMapper.Components;
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace ControllerKeyMapper.Tests;

public class StartTests
{
    [Fact]
    public void AppWindowHostsTheRoutesInTheBlazorWebView()
    {
        var app = MauiProgram.CreateMauiApp();

        // No activation state is passed.
        var window = (Window)app.Services.GetRequiredService<IApplication>().CreateWindow(null);

        Assert.Equal(850, window.Height);
        var webView = Assert.IsType<BlazorWebView>(Assert.IsType<MainPage>(window.Page).Content);
        Assert.Equal("wwwroot/index.html", webView.HostPage);
        var root = Assert.Single(webView.RootComponents);
        Assert.Equal("#app", root.Selector);
        Assert.Equal(typeof(Routes), root.ComponentType);
    }
}
