// Stand-in for WMI (System.Management), which throws where the OS is not Windows; the project
// references it only there. What is plugged in lives in the working directory: one folder per WMI
// class (wmi/Win32_PnPEntity), one file per device, one "Property=value" line per property. The
// board stand-in writes its own file there while it runs. A query selects the devices of its class
// that match each "Property = 'value'" of its WHERE. Nothing here holds a handle, so Dispose does
// nothing.
using System.Collections;
using System.Text.RegularExpressions;

namespace System.Management;

public class ManagementObjectSearcher(string queryString) : IDisposable
{
    public void Dispose() { }

    public ManagementObjectCollection Get()
    {
        var query = Regex.Match(queryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?\s*$", RegexOptions.IgnoreCase);
        if (!query.Success)
        {
            throw new ManagementException($"Invalid query: {queryString}");
        }
        var conditions = query.Groups[2].Success
            ? Regex.Split(query.Groups[2].Value, @"\s+AND\s+", RegexOptions.IgnoreCase).Select(ParseCondition).ToList()
            : [];
        var folder = Path.Combine(Environment.CurrentDirectory, "wmi", query.Groups[1].Value);
        var devices = Directory.Exists(folder)
            ? Directory.GetFiles(folder).Order().Select(ManagementObject.Load)
                .Where(device => conditions.All(condition => string.Equals(device[condition.Key] as string, condition.Value, StringComparison.OrdinalIgnoreCase)))
            : [];
        return new ManagementObjectCollection(devices.ToList());
    }

    KeyValuePair<string, string> ParseCondition(string condition)
    {
        var match = Regex.Match(condition, @"^\s*(\w+)\s*=\s*'([^']*)'\s*$");
        if (!match.Success)
        {
            throw new ManagementException($"Invalid query: {queryString}");
        }
        return new(match.Groups[1].Value, match.Groups[2].Value);
    }
}

public class ManagementObjectCollection(List<ManagementObject> objects) : IEnumerable, IDisposable
{
    public void Dispose() { }

    public IEnumerator GetEnumerator() => objects.GetEnumerator();
}

public class ManagementObject : IDisposable
{
    public void Dispose() { }

    readonly Dictionary<string, string> properties = new(StringComparer.OrdinalIgnoreCase);

    public object? this[string propertyName] => properties.GetValueOrDefault(propertyName);

    internal static ManagementObject Load(string file)
    {
        var device = new ManagementObject();
        foreach (var line in File.ReadAllLines(file))
        {
            var separator = line.IndexOf('=');
            if (separator > 0)
            {
                device.properties[line[..separator]] = line[(separator + 1)..];
            }
        }
        return device;
    }
}

public class ManagementException(string message) : Exception(message);
