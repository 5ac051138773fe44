// Stand-in for the platform's web view (WebView2 under MAUI), which this machine has not: a
// WebViewManager that serves a BlazorWebView's host page and files over HTTP on 127.0.0.1 and runs
// its root components for the browser that opens that page (Debian's chromium plays the window).
// The page reaches .NET through window.external.sendMessage / receiveMessage, which the script put
// into the host page carries over a WebSocket; Blazor starts once that socket is open.
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Channels;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.FileProviders;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

public sealed class BrowserWebView : WebViewManager
{
    const string SocketPath = "/_webview/socket";
    const string ScriptPath = "/_webview/external.js";
    const string Script = $$"""
        (() => {
            const socket = new WebSocket(`ws://${location.host}{{SocketPath}}`);
            const receivers = [];
            window.external = {
                sendMessage: message => socket.send(message),
                receiveMessage: receiver => receivers.push(receiver)
            };
            socket.onmessage = event => receivers.forEach(receiver => receiver(event.data));
            socket.onclose = () => document.title = "Disconnected from the app";
            const opened = new Promise(resolve => socket.onopen = resolve);
            const loaded = new Promise(resolve => document.readyState === "loading"
                ? addEventListener("DOMContentLoaded", resolve) : resolve());
            Promise.all([opened, loaded]).then(() => Blazor.start());
        })();
        """;

    readonly HttpListener listener = new();
    readonly Channel<string> outgoing = Channel.CreateUnbounded<string>();
    readonly Uri baseUri;
    WebSocket? page;

    BrowserWebView(IServiceProvider services, Uri baseUri, string contentRoot, string hostPage)
        : base(services, Microsoft.AspNetCore.Components.Dispatcher.CreateDefault(), baseUri,
            new PhysicalFileProvider(Directory.CreateDirectory(contentRoot).FullName), new JSComponentConfigurationStore(), hostPage)
    {
        this.baseUri = baseUri;
    }

    /// <summary>
    /// Serves the web view's page on 127.0.0.1 at the given port, with its root components added, and
    /// asks for that page to be opened.
    /// </summary>
    public static async Task<BrowserWebView> StartAsync(BlazorWebView webView, IServiceProvider services, int port)
    {
        var hostPage = webView.HostPage ?? "wwwroot/index.html";
        var contentRoot = Path.Combine(AppContext.BaseDirectory, Path.GetDirectoryName(hostPage) ?? "");
        var host = new BrowserWebView(services, new Uri($"http://127.0.0.1:{port}/"), contentRoot, Path.GetFileName(hostPage));
        foreach (var component in webView.RootComponents)
        {
            await host.Dispatcher.InvokeAsync(() => host.AddRootComponentAsync(component.ComponentType!, component.Selector!, ParameterView.Empty));
        }
        host.listener.Prefixes.Add(host.baseUri.ToString());
        host.listener.Start();
        _ = host.ServeAsync();
        _ = host.SendQueuedAsync();
        host.Navigate("/");
        return host;
    }

    /// <summary>
    /// The browser is the one to navigate, so the address is told to the person who opens it.
    /// </summary>
    protected override void NavigateCore(Uri absoluteUri)
    {
        Console.WriteLine($"Open {absoluteUri} in a browser, e.g. chromium --app={absoluteUri}");
    }

    protected override void SendMessage(string message)
    {
        outgoing.Writer.TryWrite(message);
    }

    async Task SendQueuedAsync()
    {
        await foreach (var message in outgoing.Reader.ReadAllAsync())
        {
            if (page is { State: WebSocketState.Open } socket)
            {
                await socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None);
            }
        }
    }

    async Task ServeAsync()
    {
        while (listener.IsListening)
        {
            var context = await listener.GetContextAsync();
            if (context.Request.IsWebSocketRequest && context.Request.Url!.AbsolutePath == SocketPath)
            {
                _ = ReceiveAsync(context);
            }
            else
            {
                _ = Task.Run(() => Respond(context));
            }
        }
    }

    async Task ReceiveAsync(HttpListenerContext context)
    {
        var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
        page = socket;
        var buffer = new byte[64 * 1024];
        var message = new MemoryStream();
        while (socket.State == WebSocketState.Open)
        {
            var received = await socket.ReceiveAsync(buffer, CancellationToken.None);
            if (received.MessageType == WebSocketMessageType.Close)
            {
                break;
            }
            message.Write(buffer, 0, received.Count);
            if (received.EndOfMessage)
            {
                MessageReceived(baseUri, Encoding.UTF8.GetString(message.ToArray()));
                message.SetLength(0);
            }
        }
    }

    void Respond(HttpListenerContext context)
    {
        using var response = context.Response;
        var url = context.Request.Url!;
        if (url.AbsolutePath == ScriptPath)
        {
            Write(response, 200, "OK", new MemoryStream(Encoding.UTF8.GetBytes(Script)), "text/javascript");
            return;
        }
        if (!TryGetResponseContent(url.ToString(), true, out var status, out var statusMessage, out var content, out var headers))
        {
            Write(response, 404, "Not Found", Stream.Null, "text/plain");
            return;
        }
        var contentType = headers.TryGetValue("Content-Type", out var type) ? type : "application/octet-stream";
        if (contentType.StartsWith("text/html"))
        {
            // As a platform web view runs its script before the page's own, the socket's script goes
            // first in the head.
            using var reader = new StreamReader(content);
            var html = reader.ReadToEnd().Replace("<head>", $"<head><script src=\"{ScriptPath}\"></script>");
            content = new MemoryStream(Encoding.UTF8.GetBytes(html));
        }
        Write(response, status, statusMessage, content, contentType);
    }

    static void Write(HttpListenerResponse response, int status, string statusMessage, Stream content, string contentType)
    {
        response.StatusCode = status;
        response.StatusDescription = statusMessage;
        response.ContentType = contentType;
        response.AddHeader("Cache-Control", "no-cache");
        using (content)
        {
            content.CopyTo(response.OutputStream);
        }
    }

    protected override async ValueTask DisposeAsyncCore()
    {
        listener.Close();
        outgoing.Writer.TryComplete();
        await base.DisposeAsyncCore();
    }
}
