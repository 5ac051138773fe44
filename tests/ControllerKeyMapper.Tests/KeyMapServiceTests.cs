/*
 * Tests IKeyMapService on its own, with a new service for each test that starts with no map
 * loaded. Loading, editing and serializing a map round-trips its values, while text that is not
 * JSON, or any value longer than one character, makes LoadKeyMap return false.
 */
using ControllerKeyMapper;

namespace ControllerKeyMapper.Tests;

public class KeyMapServiceTests
{
    readonly IKeyMapService keyMap = MauiProgram.CreateMauiApp().Services.GetRequiredService<IKeyMapService>();

    [Fact]
    public void LoadedMapIsEditedAndSerializedBack()
    {
        Assert.False(keyMap.IsKeyMapLoaded());
        Assert.True(keyMap.LoadKeyMap("{\"0\":\"a\",\"1\":\"\\u000b\"}"));
        Assert.True(keyMap.IsKeyMapLoaded());

        keyMap.AddKeyMap("0", 'Q');
        var serialized = keyMap.GetSerializedKeyMap();
        keyMap.AddKeyMap("0", 'x');

        Assert.True(keyMap.LoadKeyMap(serialized));
        // The edit to 'x' came after serializing, so reloading restores 'Q'.
        Assert.Equal(new Dictionary<string, char> { ["0"] = 'Q', ["1"] = (char)11 }, keyMap.KeyMapForController);
    }

    [Fact]
    public void MalformedJsonAndWrongValuesAreRefused()
    {
        Assert.False(keyMap.LoadKeyMap("ERROR! Could not parse message from serial port"));
        Assert.False(keyMap.LoadKeyMap("{\"0\":\"ab\"}"));
    }
}
