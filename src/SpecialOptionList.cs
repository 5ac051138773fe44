/*
 * Maps display names of non-character inputs, such as modifier keys, mouse clicks and scrolling,
 * to single char codes: 11 through 23, plus 32 for the spacebar. As with ButtonImageList, each
 * read of Options builds a new dictionary.
 */
namespace ControllerKeyMapper;

public static class SpecialOptionList
{
    public static Dictionary<string, char> Options => new()
    {
        { "Left Control Key", (char)11 },
        { "Right Alt Key", (char)12 },
        { "Right Control Key", (char)13 },
        { "Scroll Down", (char)14 },
        { "Scroll Up", (char)15 },
        { "Escape Key", (char)16 },
        { "Left Alt Key", (char)17 },
        { "Left Mouse Click", (char)18 },
        { "Right Mouse Click", (char)19 },
        { "Middle Mouse Click", (char)20 },
        { "Left Shift Key", (char)21 },
        { "Right Shift Key", (char)22 },
        { "Tab", (char)23 },
        { "Spacebar", (char)32 }
    };
}
