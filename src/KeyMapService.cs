using Newtonsoft.Json;
namespace ControllerKeyMapper;

/// <summary>
/// Key Map Service. A lightweight service that performs key map translation.
/// </summary>
public class KeyMapService : IKeyMapService
{
    /// <summary>
    /// Current Key map that is loaded onto the application.
    /// </summary>
    public Dictionary<string, char> KeyMapForController { get; private set; } = [];

    /// <summary>
    /// Adds a key map to the KeyMapForController. If the key already exisists, it replaces the value of the key.
    /// If it doesnt exists, it creates a new key instead.
    /// </summary>
    /// <param name="key">The key that wants to be added to the KeyMap.</param>
    /// <param name="value">The new value that the key will be mapped to (or created with).</param>
    public void AddKeyMap(string key, char value)
    {
        // TryAdd fails only when the key already exists, so that case falls through to overwrite
        // the value.
        if (!KeyMapForController.TryAdd(key, value))
        {
            KeyMapForController[key] = value;
        }
    }

    /// <summary>
    /// Checks to see if a Key Map is loaded in the KeyMapForController Dictionary.
    /// </summary>
    /// <returns>True if loaded, false if not.</returns>
    public bool IsKeyMapLoaded()
    {
        // An empty dictionary counts as not loaded, so a successfully parsed empty JSON object
        // still reads as unloaded.
        return KeyMapForController.Count > 0;
    }

    /// <summary>
    /// Load a passed serialized map, unsing JsonConvert to turn it into a map.
    /// </summary>
    /// <param name="keyMapAsString">The serialized string that will be deserialized into a map.</param>
    /// <returns>True if successful, false if not.</returns>
    public bool LoadKeyMap(string keyMapAsString)
    {
        // Malformed JSON and a type mismatch such as a multi-character string value are refused.
        try
        {
            // The input "null" deserializes to null, which is refused and leaves the map as it was.
            KeyMapForController = JsonConvert.DeserializeObject<Dictionary<string, char>>(keyMapAsString)
                ?? throw new JsonSerializationException("The map is null.");
        }
        catch (JsonException)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Serializes the loaded key map into a string, for transmission purposes.
    /// </summary>
    /// <returns>A serialized string</returns>
    public string GetSerializedKeyMap()
    {
        return JsonConvert.SerializeObject(KeyMapForController);
    }
}
