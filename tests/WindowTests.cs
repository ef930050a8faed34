/*
 * Starts Flash with no page call and checks, once its window is shown, the single analytics event
 * recorded at start and how dragging the window's top strip moves it.
 */
using System.Net;
using Xunit;

public class WindowTests
{
    [Fact]
    public void StartOpensTheWindowAndRecordsEventOneWithTheClientAddress()
    {
        using var flash = new Flash();
        Assert.True(Flash.WaitFor(() => Flash.Shown() != null));
        var started = Assert.Single(Flash.Events());
        Assert.Equal(1, started["action_type"]!.GetValue<int>());
        // The stub address service replies with the caller's address as its loopback socket sees
        // it, hence 127.0.0.1.
        Assert.Equal("127.0.0.1", started["client_ip"]!.GetValue<string>());
    }

    [Fact]
    public void StartWithTheAddressServiceDownRecordsEventOneWithTheLocalAddress()
    {
        using var flash = Flash.Without("https://service.gamehall.example");
        Assert.True(Flash.WaitFor(() => Flash.Shown() != null));
        var started = Assert.Single(Flash.Events());
        // With that service unreachable, any address of this host passes, since which local
        // address the client falls back to is not fixed.
        Assert.Contains(IPAddress.Parse(started["client_ip"]!.GetValue<string>()), Dns.GetHostAddresses(Dns.GetHostName()));
    }

    [Fact]
    public void DraggingTheTopStripMovesTheWindowByTheSameOffset()
    {
        using var flash = new Flash();
        Assert.True(Flash.WaitFor(() => Flash.Shown() != null));
        var (x, y) = Flash.Shown()!.Value;
        // Presses 5 pixels below the top edge and releases 50 pixels right and 60 down, so a
        // window at (x, y) should end at (x+50, y+60).
        Flash.Run("xdotool", $"mousemove {x + 100} {y + 5} sleep 0.3 mousedown 1 sleep 0.3 mousemove {x + 150} {y + 65} sleep 0.3 mouseup 1");
        Assert.True(Flash.WaitFor(() => Flash.Shown() == (x + 50, y + 60)));
    }
}
