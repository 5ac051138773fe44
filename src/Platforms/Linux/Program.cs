// Plays the MAUI platform head's part on this machine, which has no MAUI workload: it builds the app
// through MauiProgram, takes App's window and MainPage's BlazorWebView, and hands that web view and
// the app's services to the web view stand-in, which serves the page to a browser on 127.0.0.1 at
// the port that the setting WEBVIEW_PORT gives (5080 when unset).
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace ControllerKeyMapper;

public static class Program
{
	public static async Task Main()
	{
		var mauiApp = MauiProgram.CreateMauiApp();
		var window = (Window)mauiApp.Services.GetRequiredService<IApplication>().CreateWindow(null);
		var webView = (BlazorWebView)((ContentPage)window.Page!).Content;
		var port = int.Parse(Environment.GetEnvironmentVariable("WEBVIEW_PORT") ?? "5080");
		await BrowserWebView.StartAsync(webView, mauiApp.Services, port);
		Console.WriteLine($"Window height: {window.Height}. Press Ctrl+C to close the app.");
		await Task.Delay(Timeout.Infinite);
	}
}
