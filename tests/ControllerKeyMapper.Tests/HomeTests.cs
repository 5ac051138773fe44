/*
 * Renders the whole Routes component on the app's services while a LeonardoBoard is open, waiting
 * up to ten seconds for 33 controller buttons because the board is read asynchronously.
 * Console.SetOut captures the messages the page prints, and each Console.SetIn supplies the answer
 * for the next file prompt before the button is pressed. The Board collection keeps these tests
 * from running in parallel with the other tests that open boards.
 */
using Bunit;
using ControllerKeyMapper.Components;
using LeonardoBoardStandIn;

namespace ControllerKeyMapper.Tests;

/// <summary>
/// The whole page, as Routes shows it, with the board stand-in plugged in. The file dialogs and
/// toasts of the toolkit stand-in ask and tell on the console.
/// </summary>
[Collection("Board")]
public class HomeTests : BunitContext
{
    [Fact]
    public async Task ExportedMapIsImportedBackAndACancelledPickDoesNothing()
    {
        using var board = new LeonardoBoard("COM44");
        var app = MauiProgram.CreateMauiApp();
        Services.AddFallbackServiceProvider(app.Services);
        var keyMap = app.Services.GetRequiredService<IKeyMapService>();
        var console = new StringWriter();
        // Everything written to the console from here on is collected for the Contains checks
        // below.
        Console.SetOut(console);
        var folder = Directory.CreateTempSubdirectory().FullName;
        // The export is expected to name its file mapExport.tormera inside the chosen folder.
        var file = Path.Combine(folder, "mapExport.tormera");

        var page = Render<Routes>();
        page.WaitForAssertion(() => Assert.Equal(33, page.FindAll(".controller-button").Count), TimeSpan.FromSeconds(10));
        Assert.Contains("Com Port: COM44", page.Markup);

        Console.SetIn(new StringReader(folder + "\n"));
        await Press(page, "Export Map");
        Assert.Contains($"The file was saved successfully to location: {file}", console.ToString());
        Assert.Equal(keyMap.GetSerializedKeyMap(), File.ReadAllText(file));

        // Changes button "0" so that the effect of each import can be seen.
        keyMap.AddKeyMap("0", 'Z');
        // An empty answer stands for a cancelled pick, so the map keeps 'Z'.
        Console.SetIn(new StringReader("\n"));
        await Press(page, "Import Map");
        Assert.Equal('Z', keyMap.KeyMapForController["0"]);

        // Importing the exported file brings back the value button "0" had at export time, 'a'.
        Console.SetIn(new StringReader(file + "\n"));
        await Press(page, "Import Map");
        Assert.Contains("Successfully loaded map from file!", console.ToString());
        Assert.Equal('a', keyMap.KeyMapForController["0"]);
    }

    [Fact]
    public async Task PortThatFailsShowsItsErrorAndNoProgressBar()
    {
        using var board = new LeonardoBoard("COM45");
        var app = MauiProgram.CreateMauiApp();
        Services.AddFallbackServiceProvider(app.Services);
        var page = Render<Routes>();
        page.WaitForAssertion(() => Assert.Equal(33, page.FindAll(".controller-button").Count), TimeSpan.FromSeconds(10));
        // Deleting the file named by PortName makes every following port action fail.
        File.Delete(board.PortName);

        foreach (var label in new[] { "Submit Mappings", "Reset Controller to Defaults", "Reload Serial Port" })
        {
            await Press(page, label);
            // Each failing action must name COM45 in the last small element, show no progress bar
            // and keep all 33 buttons drawn.
            page.WaitForAssertion(() => Assert.Contains("COM45", page.FindAll("small").Last().TextContent), TimeSpan.FromSeconds(10));
            Assert.Empty(page.FindAll("progress"));
            Assert.Equal(33, page.FindAll(".controller-button").Count);
        }
    }

    static Task Press(IRenderedComponent<Routes> page, string label)
    {
        // Returns the task of the click so callers can wait for the handler to finish.
        return page.FindAll("button").Single(button => button.TextContent == label).ClickAsync(new());
    }
}
