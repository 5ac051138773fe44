/*
 * Runs SerialService against a LeonardoBoard opened on its own port name in each test.
 * FindLeonardoComPort throws while no board exists. RequestMapping and RequestReset return text
 * that LoadKeyMap parses, and SerializeAndTransmitNewMaps sends a map and fails when the board
 * gives no acknowledgement. The Mute and Chatty settings on the board drive the failure cases.
 */
using LeonardoBoardStandIn;

namespace ControllerKeyMapper.Tests;

/// <summary>
/// SerialService against the board stand-in; run with the modem-line shim preloaded (run.sh test).
/// </summary>
[Collection("Board")]
public class SerialServiceTests
{
    readonly ISerialService serial;
    readonly IKeyMapService keyMap;

    public SerialServiceTests()
    {
        var services = MauiProgram.CreateMauiApp().Services;
        serial = services.GetRequiredService<ISerialService>();
        keyMap = services.GetRequiredService<IKeyMapService>();
    }

    [Fact]
    public async Task FindsThePluggedInBoardAndReadsItsMap()
    {
        // No board has been opened yet, so finding a port must throw.
        Assert.ThrowsAny<Exception>(serial.FindLeonardoComPort);

        using var board = new LeonardoBoard("COM41");
        var port = serial.FindLeonardoComPort();

        Assert.Equal("COM41", port);
        Assert.True(keyMap.LoadKeyMap(await serial.RequestMapping(port)));
        // The board's map holds one entry for each DeviceButton value.
        Assert.Equal(Enum.GetValues<DeviceButton>().Length, keyMap.KeyMapForController.Count);
    }

    [Fact]
    public async Task SubmittedMapIsReadBackAndResetBringsTheDefaults()
    {
        using var board = new LeonardoBoard("COM42");
        keyMap.LoadKeyMap(await serial.RequestMapping(board.PortName));
        // Keeps the map as first read, to compare with the map after the reset.
        var defaults = keyMap.GetSerializedKeyMap();
        keyMap.AddKeyMap("0", SpecialOptionList.Options["Left Shift Key"]);
        keyMap.AddKeyMap("1", 'Z');
        // A copy, so the comparison below uses the values from before the reload and not whatever
        // object KeyMapForController points to afterwards.
        var changed = new Dictionary<string, char>(keyMap.KeyMapForController);

        await serial.SerializeAndTransmitNewMaps(board.PortName, keyMap.KeyMapForController);
        keyMap.LoadKeyMap(await serial.RequestMapping(board.PortName));
        Assert.Equal(changed, keyMap.KeyMapForController);

        keyMap.LoadKeyMap(await serial.RequestReset(board.PortName));
        Assert.Equal(defaults, keyMap.GetSerializedKeyMap());
    }

    [Fact]
    public async Task BoardThatNeverAnswersGivesTheErrorTextAndFailsTheSubmit()
    {
        using var board = new LeonardoBoard("COM43") { Mute = true };

        var reply = await serial.RequestMapping(board.PortName);
        // A board that never answers yields this fixed error text instead of an exception.
        Assert.Equal("ERROR! Could not parse message from serial port", reply);
        Assert.False(keyMap.LoadKeyMap(reply));
        await Assert.ThrowsAnyAsync<Exception>(() => serial.SerializeAndTransmitNewMaps(board.PortName, new() { ["0"] = 'a' }));
    }

    [Fact]
    public async Task SubmitToABoardThatKeepsTalkingWithoutTheAcknowledgementFails()
    {
        using var board = new LeonardoBoard("COM46") { Chatty = true };

        var submit = serial.SerializeAndTransmitNewMaps(board.PortName, new() { ["0"] = 'a' });
        // WaitAsync caps the wait at 15 seconds, so a hang fails the test with a timeout, and
        // ThrowsAsync demands the exact Exception type, not a subclass.
        var failure = await Assert.ThrowsAsync<Exception>(() => submit.WaitAsync(TimeSpan.FromSeconds(15)));
        Assert.Equal("Could not map new mappings!", failure.Message);
    }

    [Fact]
    public void ListsEachPortNameOnce()
    {
        var ports = new SerialService().ListPortsOnComputer();

        // Distinct keeps the first occurrences in order, so any repeated name makes the two
        // sequences differ.
        Assert.Equal(ports.Distinct(), ports);
    }
}
