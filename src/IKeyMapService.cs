namespace ControllerKeyMapper;

/// <summary>
/// The key map that the pages read and edit; KeyMapService holds it.
/// </summary>
public interface IKeyMapService
{
    Dictionary<string, char> KeyMapForController { get; }

    void AddKeyMap(string key, char value);

    bool IsKeyMapLoaded();

    bool LoadKeyMap(string keyMapAsString);

    string GetSerializedKeyMap();
}
