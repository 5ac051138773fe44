namespace ControllerKeyMapper;

/// <summary>
/// The board's serial link as Home uses it; SerialService talks to the board.
/// </summary>
public interface ISerialService
{
    string FindLeonardoComPort();

    Task<string> RequestMapping(string portName);

    Task<string> RequestReset(string portName);

    Task SerializeAndTransmitNewMaps(string portName, Dictionary<string, char> newMapping);
}
