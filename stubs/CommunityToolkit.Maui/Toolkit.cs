// Stand-in for the CommunityToolkit.Maui package, which no registry here serves, written from the
// app's calls alone. Toasts and file dialogs belong to the host: here they tell and ask on the
// console that started the app, and an empty answer is a cancel. UseMauiCommunityToolkit() also
// installs the stand-ins for MAUI Essentials' platform parts that the app calls (VersionTracking,
// FilePicker), which throw on plain net10.0.
using System.Reflection;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
        {
            VersionTracking.SetDefault(new AssemblyVersionTracking(Assembly.GetCallingAssembly()));
            FilePicker.SetDefault(new ConsoleFilePicker());
            return builder;
        }
    }

    /// <summary>
    /// Reads the console on a worker thread, so that the caller's thread is not held while it waits.
    /// </summary>
    static class ConsolePrompt
    {
        internal static async Task<string?> AskAsync(string question)
        {
            Console.Write(question);
            var answer = await Task.Run(Console.ReadLine);
            return string.IsNullOrWhiteSpace(answer) ? null : answer.Trim();
        }
    }

    /// <summary>
    /// The app's version as its build gave it; no launch history is kept on this machine.
    /// </summary>
    class AssemblyVersionTracking(Assembly appAssembly) : IVersionTracking
    {
        public string CurrentVersion =>
            (appAssembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                ?? appAssembly.GetName().Version?.ToString() ?? "").Split('+')[0];

        public string CurrentBuild => appAssembly.GetName().Version?.Build.ToString() ?? "";

        static NotSupportedException NoHistory => new("This stand-in keeps no launch history.");

        public void Track() => throw NoHistory;
        public bool IsFirstLaunchForVersion(string version) => throw NoHistory;
        public bool IsFirstLaunchForBuild(string build) => throw NoHistory;
        public bool IsFirstLaunchEver => throw NoHistory;
        public bool IsFirstLaunchForCurrentVersion => throw NoHistory;
        public bool IsFirstLaunchForCurrentBuild => throw NoHistory;
        public string? PreviousVersion => throw NoHistory;
        public string? PreviousBuild => throw NoHistory;
        public string? FirstInstalledVersion => throw NoHistory;
        public string? FirstInstalledBuild => throw NoHistory;
        public IReadOnlyList<string> VersionHistory => throw NoHistory;
        public IReadOnlyList<string> BuildHistory => throw NoHistory;
    }

    class ConsoleFilePicker : IFilePicker
    {
        public async Task<FileResult?> PickAsync(PickOptions? options = null)
        {
            var path = await ConsolePrompt.AskAsync("Pick a file: its path (empty to cancel): ");
            return path is null ? null : new LocalFileResult(path);
        }

        public Task<IEnumerable<FileResult>?> PickMultipleAsync(PickOptions? options = null)
        {
            throw new NotSupportedException("The app picks one file at a time.");
        }
    }

    /// <summary>
    /// A picked file that is read from this machine's file system.
    /// </summary>
    class LocalFileResult(string fullPath) : FileResult(fullPath)
    {
        internal override Task<Stream> PlatformOpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration
    {
        Short,
        Long
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public class Toast
    {
        public string Text { get; private init; } = "";

        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
        {
            return new Toast { Text = message };
        }

        public Task Show(CancellationToken token = default)
        {
            Console.WriteLine($"[toast] {Text}");
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Storage
{
    public record FileSaverResult(string? FilePath, Exception? Exception)
    {
        public bool IsSuccessful => Exception is null;
    }

    public interface IFileSaver
    {
        Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken);
    }

    public static class FileSaver
    {
        public static IFileSaver Default { get; } = new ConsoleFileSaver();
    }

    class ConsoleFileSaver : IFileSaver
    {
        public async Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken)
        {
            var folder = await ConsolePrompt.AskAsync($"Save {fileName}: the folder to save it in (empty to cancel): ");
            if (folder is null)
            {
                return new FileSaverResult(null, new OperationCanceledException("The save was cancelled."));
            }
            try
            {
                var path = Path.GetFullPath(Path.Combine(folder, fileName));
                await using var file = File.Create(path);
                await stream.CopyToAsync(file, cancellationToken);
                return new FileSaverResult(path, null);
            }
            catch (Exception exception)
            {
                return new FileSaverResult(null, exception);
            }
        }
    }
}
