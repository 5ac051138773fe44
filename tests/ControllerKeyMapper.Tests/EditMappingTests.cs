/*
 * Exercises the mapping dialog of GameControllerImage with bUnit, rendering it inside
 * CascadingBlazoredModal on the app's own services and a preloaded key map, then checks what
 * Submit and Cancel leave in IKeyMapService. xUnit builds a new instance for each test, so every
 * test starts from the same loaded map. Each test first clicks a controller button to open the
 * dialog, then works only with controls under #mapping-dialog.
 */
using Blazored.Modal;
using Bunit;
using ControllerKeyMapper.Components.Pages;

namespace ControllerKeyMapper.Tests;

/// <summary>
/// The controller picture inside the cascading modal, as Routes wraps the pages.
/// </summary>
public class EditMappingTests : BunitContext
{
    readonly IKeyMapService keyMap;
    readonly IRenderedComponent<CascadingBlazoredModal> page;

    public EditMappingTests()
    {
        var app = MauiProgram.CreateMauiApp();
        // Components resolve services that bUnit lacks from the app's provider, which is the same
        // provider keyMap comes from, so the assertions read what the dialog wrote.
        Services.AddFallbackServiceProvider(app.Services);
        keyMap = app.Services.GetRequiredService<IKeyMapService>();
        // Button "0" starts as 'a' and "1" as a space; the refusal and cancel tests check that 'a'
        // survives.
        keyMap.LoadKeyMap("{\"0\":\"a\",\"1\":\" \"}");
        page = Render<CascadingBlazoredModal>(parameters => parameters.AddChildContent<GameControllerImage>());
    }

    void OpenLeftBottom()
    {
        page.Find("button[title='Left Bottom Button']").Click();
        // Confirms the dialog belongs to the clicked button through its read-only name field.
        Assert.Equal("Left Bottom Button", page.Find("#mapping-dialog input[readonly]").GetAttribute("value"));
    }

    void Press(string label)
    {
        // Single throws if no button, or more than one, in the dialog carries exactly this text.
        page.FindAll("#mapping-dialog button").Single(button => button.TextContent == label).Click();
    }

    [Fact]
    public void OneCharacterAndSubmitChangesThatMapping()
    {
        OpenLeftBottom();
        page.Find("input[aria-label='mapped char']").Change("Q");
        Press("Submit");

        Assert.Equal('Q', keyMap.KeyMapForController["0"]);
        // Submitting also closes the dialog, leaving no #mapping-dialog in the markup.
        Assert.Empty(page.FindAll("#mapping-dialog"));
    }

    [Fact]
    public void MoreThanOneCharacterIsRefusedAndSubmitKeepsTheOldOne()
    {
        OpenLeftBottom();
        page.Find("input[aria-label='mapped char']").Change("ab");

        // A null class counts as empty, so the helper must carry no class at all while the field
        // is flagged through aria-invalid.
        Assert.Equal("", page.Find("#invalid-helper").ClassName ?? "");
        Assert.Equal("true", page.Find("input[aria-label='mapped char']").GetAttribute("aria-invalid"));
        Press("Submit");
        Assert.Equal('a', keyMap.KeyMapForController["0"]);
    }

    [Fact]
    public void CancelChangesNothing()
    {
        OpenLeftBottom();
        page.Find("input[aria-label='mapped char']").Change("Q");
        Press("Cancel");

        Assert.Equal('a', keyMap.KeyMapForController["0"]);
        Assert.Empty(page.FindAll("#mapping-dialog"));
    }

    [Fact]
    public void SpecialKeyOpensWithTheSelect()
    {
        // This button opens the dialog with a select instead of the character input, and it offers
        // exactly as many options as SpecialOptionList.Options holds.
        page.Find("button[title='Right Bottom Button']").Click();

        Assert.Empty(page.FindAll("#mapping-dialog input[aria-label='mapped char']"));
        Assert.Equal(SpecialOptionList.Options.Count, page.FindAll("#mapping-dialog select option").Count);
    }
}
