using System.Diagnostics;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the program as its users do, through stubs/start, and reads what it left: the events
// that the analytics stand-in recorded, the window as X lists it, the files in out/.
sealed class Flash : IDisposable
{
    internal static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    internal static readonly string Out = Path.Combine(Root, "out");
    readonly Process process;

    internal Flash(params string[] args) : this(null, args)
    {
    }

    Flash(string? down, string[] args)
    {
        File.Delete(Path.Combine(Out, "events.jsonl"));
        var start = new ProcessStartInfo(Path.Combine(Root, "stubs/start"), args);
        if (down != null)
        {
            start.Environment["no_proxy"] = down;
        }
        process = Process.Start(start)!;
    }

    // Runs with the service at this address ("https://host") out of reach: Mono's no_proxy sends
    // its requests past the stub server, to a host that no name server knows.
    internal static Flash Without(string down, params string[] args) => new Flash(down, args);

    internal bool ExitedWithZero() => process.WaitForExit(30000) && process.ExitCode == 0;

    public void Dispose()
    {
        process.Kill(true);
        process.WaitForExit();
    }

    // The events recorded since this run began, in order.
    internal static List<JsonNode> Events() =>
        File.Exists(Path.Combine(Out, "events.jsonl"))
            ? File.ReadAllLines(Path.Combine(Out, "events.jsonl")).Select(l => JsonNode.Parse(l)!["data"]!).ToList()
            : new List<JsonNode>();

    internal static IEnumerable<int> ActionTypes() => Events().Select(e => e["action_type"]!.GetValue<int>());

    // The id of the window that X lists under this name, shown or not, or null.
    internal static string? Listed(string name = "战龙无双")
    {
        var match = Regex.Match(Run("xwininfo", "-root -tree"), "(0x[0-9a-f]+) \"" + name + "\"");
        return match.Success ? match.Groups[1].Value : null;
    }

    // The position on the screen of the window that X lists under this name while it is shown, or null.
    internal static (int X, int Y)? Shown(string name = "战龙无双")
    {
        var info = Listed(name) is { } id ? Run("xwininfo", "-id " + id) : "";
        var x = Regex.Match(info, @"Absolute upper-left X: +(-?\d+)");
        var y = Regex.Match(info, @"Absolute upper-left Y: +(-?\d+)");
        return info.Contains("IsViewable") ? (int.Parse(x.Groups[1].Value), int.Parse(y.Groups[1].Value)) : null;
    }

    internal static string Run(string file, string args)
    {
        var start = new ProcessStartInfo(file, args) { RedirectStandardOutput = true };
        start.Environment["LC_ALL"] = "C.UTF-8";
        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    internal static bool WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 150; i++)
        {
            if (condition())
            {
                return true;
            }
            Thread.Sleep(200);
        }
        return false;
    }
}
