using Newtonsoft.Json;
using System.IO.Ports;
using System.Management;
using System.Text.RegularExpressions;

namespace ControllerKeyMapper;

/// <summary>
/// Talks to the board at 115200 baud over its COM port; each call opens and disposes its own port.
/// </summary>
public class SerialService : ISerialService
{
    #region Serial Port Identification Methods
    /// <summary>
    /// Identify and list available ports.
    /// </summary>
    /// <returns>List of COM port numbers.</returns>
    public string[] ListPortsOnComputer()
    {
        // Distinct drops repeated names that the port list can contain.
        return SerialPort.GetPortNames().Distinct().ToArray();
    }

    /// <summary>
    /// Uses WMI mangement protocol to find an Arduino Leonardo running this program.
    /// </summary>
    /// <returns>The COM port that the Leonardo is on</returns>
    public string FindLeonardoComPort()
    {
        // Takes the first PnP device described as 'Arduino Leonardo'; with none found it throws.
        using ManagementObjectSearcher searcher = new("SELECT * FROM Win32_PnPEntity WHERE Description = 'Arduino Leonardo'");
        using ManagementObjectCollection devices = searcher.Get();
        using ManagementObject queryResult = devices
            .Cast<ManagementObject>()
            .FirstOrDefault() ?? throw new Exception("Could not find Arduino Leonardo!");
        return ExtractComPort(queryResult["Caption"].ToString()!);
    }

    /// <summary>
    /// Extracts the COM Port from a passed WMI string
    /// </summary>
    /// <param name="caption">The WMI string to have the COM port extracted from.</param>
    /// <returns>the extracted COM port</returns>
    /// <exception cref="Exception">If the COM port couldn't be extracted from the passed string.</exception>
    string ExtractComPort(string caption)
    {
        // Matches "COM" plus digits anywhere in the caption, e.g. "Arduino Leonardo (COM7)" yields
        // "COM7".
        const string pattern = @"COM\d+";
        Match match = Regex.Match(caption, pattern, RegexOptions.IgnoreCase);

        if (match.Success)
        {
            // ToUpper normalises a lowercase match allowed by IgnoreCase.
            return match.Value.ToUpper(); // Returns COM port, hopefully
        }
        else
        {
            throw new Exception("Could not find COM Port!");
        }
    }

    #endregion

    #region Main Serial Port Connection
    /// <summary>
    /// Requests a mapping from the connected LEonardo. This is the key map that is JSON serialized.
    /// </summary>
    /// <param name="portName">Port of the leonardo, which is automatically determined.</param>
    /// <returns>A string that will be deserialized into a valid keymap.</returns>
    public async Task<string> RequestMapping(string portName)
    {
        // "@" asks the board for its current mapping as JSON.
        return await SendSingleCharacterCommand(portName, "@");
    }

    /// <summary>
    /// Requests a map reset from the Leonardo. Gives it back it's main mappings.
    /// </summary>
    /// <param name="portName">Automatically determined COM port</param>
    /// <returns>Task containing the original, unchanged key map</returns>
    public async Task<string> RequestReset(string portName)
    {
        // "#" asks the board to reset to its defaults; the reply is the reset map.
        return await SendSingleCharacterCommand(portName, "#");
    }

    /// <summary>
    /// Generic Single Character Commander that is used by both the Request Reset and Request Mapping calls.
    /// </summary>
    /// <param name="portName"></param>
    /// <param name="command"></param>
    /// <returns>A task containing the response from the controller.</returns>
    async Task<string> SendSingleCharacterCommand(string portName, string command)
    {
        using SerialPort port = new(portName, 115200);
        // DTR is enabled so the board sees the host connection before the command is sent.
        port.DtrEnable = true;

        try
        {
            if (!port.IsOpen)
            {
                port.Open();
            }
            // Blocks the calling thread for half a second after opening so the board is ready to
            // read the command.
            Thread.Sleep(500);
            port.WriteLine(command);

            // The blocking read loop runs on a worker thread; the port stays open until this await
            // finishes because of the using declaration.
            return await Task.Run(() => GetJsonPackage(port));
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Nontrivial method to parse controller messages from the controller. Looks for key information, and once
    /// it's reached the end parameters, it's complete and it's packaged up in a string and returned.
    /// </summary>
    /// <param name="port">Reference to the serial port that has transmitted.</param>
    /// <returns>The message as a string</returns>
    string GetJsonPackage(SerialPort port)
    {
        // Buffers that make up the communication loop specifically
        bool complete = false;
        string jsonPackage = string.Empty;

        // Each single character read may wait up to 5 seconds before timing out.
        port.ReadTimeout = 5000;
        if (!port.IsOpen)
        {
            port.Open();
        }
        // Reads until the first '}', so a reply with nested objects would be cut off at the inner
        // closing brace.
        do
        {
            try
            {
                char currentCharacter = (char)port.ReadChar();
                jsonPackage += currentCharacter;
                if (currentCharacter == '}')
                {
                    complete = true;
                }
            }
            catch (Exception)
            {
                // A timeout or read failure returns this text instead of throwing, so callers must
                // not assume valid JSON.
                return "ERROR! Could not parse message from serial port";
            }
        }
        while (!complete);
        return jsonPackage;
    }
    #endregion

    #region Map Serialization + Transmission
    /// <summary>
    /// Takes a key map (mapping from the main app) and serializes it into a json string, then transmits it to the connected
    /// Leonardo.
    /// </summary>
    /// <param name="portName">COM Port reserved for communication with the Leonardo.</param>
    /// <param name="newMapping">The key map that needs to me serialized and transmitted.</param>
    /// <returns></returns>
    public async Task SerializeAndTransmitNewMaps(string portName, Dictionary<string, char> newMapping)
    {
        using SerialPort port = new(portName, 115200);
        port.DtrEnable = true;

        try
        {
            if (!port.IsOpen)
            {
                port.Open();
            }
            // Waits half a second after opening before writing, the same settle time used for
            // single-character commands.
            await Task.Delay(500);

            // Format and convert keymap to json
            string mapToJson = JsonConvert.SerializeObject(FormatMapping(newMapping));
            // Actually transmit the new mappings to the arduino
            port.WriteLine(mapToJson);

            // Create a waiting task, but a run connect with it, and wait on that instead
            // for a more reliable slow down of the application. Gives the arduino time
            // to write to eeprom too.
            var waiter = Task.Run(() => CheckForAcknowledgement(port));
            // Gives up after 5 seconds without the board's acknowledgement.
            if (await Task.WhenAny(waiter, Task.Delay(5000)) != waiter)
            {
                throw new Exception("Could not map new mappings!");
            }
            await waiter;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// ANOTHER time consuming little boy. Takes the keymap that is currently loaded, orders it correctly, and formats the
    /// string values into something that can be handled by the Leonardo.
    /// </summary>
    /// <param name="newMapping">Key map that needs to be formatted. (from main app)</param>
    /// <returns>Formatted Key map (for the Leonardo, not the app!)</returns>
    Dictionary<string, string> FormatMapping(Dictionary<string, char> newMapping)
    {
        // Entries are sorted by key so the board receives them in a fixed order.
        return newMapping.OrderBy(x => x.Key).Select((x) => {
            // Characters above code 30 are sent as themselves; codes 30 and below are sent as
            // their decimal number, e.g. '\t' becomes "9".
            if (x.Value > 30)
            {
                return new KeyValuePair<string, string>(x.Key, x.Value.ToString());
            }
            else
            {
                return new KeyValuePair<string, string>(x.Key, ((int)x.Value).ToString());
            }
        }).ToDictionary();
    }

    /// <summary>
    /// Waits until the leonardo has acknowledged the map transmission and stopped its own
    /// menu routine.
    /// </summary>
    /// <param name="port">Current communication port with the controller.</param>
    /// <returns></returns>
    Task CheckForAcknowledgement(SerialPort port)
    {
        // Reads synchronously and discards everything until the '&' acknowledgement; the caller runs
        // it on a worker thread, so that it can race it against the delay.
        bool complete = false;
        port.ReadTimeout = 5000;
        if (!port.IsOpen)
        {
            port.Open();
        }
        do
        {
            // A read timeout throws here after 5 seconds without a character.
            if ((char)port.ReadChar() == '&')
            {
                complete = true;
            }
        }
        while (!complete);
        return Task.CompletedTask;
    }
    #endregion
}
