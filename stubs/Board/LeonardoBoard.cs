// Stand-in for the board, an Arduino Leonardo on a COM port, which this machine has not. It owns a
// pseudo-terminal, links its other side as COMn in the working directory (on Unix, SerialPort opens
// "COMn" as that path) and keeps that side open, so the port lives on while the app opens and
// closes it. It speaks the protocol that SerialService uses: "@" gives its map as JSON, "#" puts its
// defaults back and gives that map, a JSON map line is stored (a value longer than one char is a
// char code) and answered with '&'. While it runs, it is plugged in for the WMI stand-in
// (wmi/Win32_PnPEntity/COMn). A pty has no modem lines: modem-lines.c stands in for them.
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using ControllerKeyMapper;

namespace LeonardoBoardStandIn;

public sealed unsafe class LeonardoBoard : IDisposable
{
    const int ReadWrite = 2, NoControllingTerminal = 0x100, PollIn = 1;

    readonly int controller, device;
    readonly string deviceFile;
    readonly Thread loop;
    volatile bool running = true;
    Dictionary<string, char> map = Defaults();

    public string PortName { get; }

    /// <summary>
    /// A board that hears its commands but never answers.
    /// </summary>
    public bool Mute { get; set; }

    /// <summary>
    /// A board that answers a map with its menu's dots, over and over, and never with '&amp;'.
    /// </summary>
    public bool Chatty { get; set; }

    volatile bool chatting;

    public LeonardoBoard(string portName)
    {
        PortName = portName;
        controller = posix_openpt(ReadWrite | NoControllingTerminal);
        var name = new byte[128];
        if (controller < 0 || grantpt(controller) != 0 || unlockpt(controller) != 0 || ptsname_r(controller, name, name.Length) != 0)
        {
            throw new IOException($"No pseudo-terminal: errno {Marshal.GetLastPInvokeError()}");
        }
        var devicePath = Encoding.ASCII.GetString(name, 0, Array.IndexOf(name, (byte)0));
        device = open(devicePath, ReadWrite | NoControllingTerminal);
        var settings = new byte[256];
        tcgetattr(device, settings);
        cfmakeraw(settings);
        tcsetattr(device, 0, settings);

        File.Delete(portName);
        File.CreateSymbolicLink(portName, devicePath);
        deviceFile = Path.Combine("wmi", "Win32_PnPEntity", portName);
        Directory.CreateDirectory(Path.GetDirectoryName(deviceFile)!);
        File.WriteAllText(deviceFile, $"Description=Arduino Leonardo\nCaption=Arduino Leonardo ({portName})\n");

        loop = new Thread(Listen) { IsBackground = true, Name = "Leonardo board" };
        loop.Start();
    }

    /// <summary>
    /// One entry for each DeviceButton, keyed by its value: a, b, c ... z, then 0, 1, 2 ...
    /// </summary>
    static Dictionary<string, char> Defaults()
    {
        return Enum.GetValues<DeviceButton>().ToDictionary(
            button => ((int)button).ToString(),
            button => (int)button < 26 ? (char)('a' + (int)button) : (char)('0' + (int)button - 26));
    }

    void Listen()
    {
        var line = new List<byte>();
        var buffer = new byte[4096];
        var wait = new PollFd { Fd = controller, Events = PollIn };
        while (running)
        {
            if (poll(&wait, 1, 100) <= 0)
            {
                if (chatting)
                {
                    Send(".");
                }
                continue;
            }
            int count;
            fixed (byte* bytes = buffer)
            {
                count = (int)read(controller, bytes, buffer.Length);
            }
            for (var i = 0; i < count; i++)
            {
                if (buffer[i] == '\n')
                {
                    Answer(Encoding.ASCII.GetString(line.ToArray()).Trim());
                    line.Clear();
                }
                else
                {
                    line.Add(buffer[i]);
                }
            }
        }
    }

    void Answer(string command)
    {
        if (Mute)
        {
            return;
        }
        if (command.StartsWith('{'))
        {
            if (Chatty)
            {
                chatting = true;
                return;
            }
            map = JsonSerializer.Deserialize<Dictionary<string, string>>(command)!.ToDictionary(
                entry => entry.Key,
                entry => entry.Value.Length == 1 ? entry.Value[0] : (char)int.Parse(entry.Value));
            Send("&");
            return;
        }
        if (command == "#")
        {
            map = Defaults();
        }
        if (command is "@" or "#")
        {
            Send(JsonSerializer.Serialize(map.ToDictionary(entry => entry.Key, entry => entry.Value.ToString())));
        }
    }

    void Send(string reply)
    {
        var bytes = Encoding.ASCII.GetBytes(reply);
        fixed (byte* start = bytes)
        {
            for (var sent = 0; sent < bytes.Length;)
            {
                sent += (int)write(controller, start + sent, bytes.Length - sent);
            }
        }
    }

    public void Dispose()
    {
        running = false;
        loop.Join();
        File.Delete(deviceFile);
        File.Delete(PortName);
        close(device);
        close(controller);
    }

    public static void Main(string[] args)
    {
        using var board = new LeonardoBoard(args.FirstOrDefault() ?? "COM7");
        using var unplugged = new ManualResetEventSlim();
        using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, signal => { signal.Cancel = true; unplugged.Set(); });
        using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, signal => { signal.Cancel = true; unplugged.Set(); });
        Console.WriteLine($"Arduino Leonardo stand-in plugged in as {board.PortName} in {Environment.CurrentDirectory}");
        unplugged.Wait();
    }

    struct PollFd
    {
        public int Fd;
        public short Events;
        public short Revents;
    }

    [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
    [DllImport("libc", SetLastError = true)] static extern int ptsname_r(int fd, byte[] name, nint length);
    [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
    [DllImport("libc", SetLastError = true)] static extern int close(int fd);
    [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] settings);
    [DllImport("libc", SetLastError = true)] static extern void cfmakeraw(byte[] settings);
    [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int when, byte[] settings);
    [DllImport("libc", SetLastError = true)] static extern int poll(PollFd* fds, nuint count, int timeout);
    [DllImport("libc", SetLastError = true)] static extern nint read(int fd, byte* buffer, nint count);
    [DllImport("libc", SetLastError = true)] static extern nint write(int fd, byte* buffer, nint count);
}
