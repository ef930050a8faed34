/*
 * Each test runs Flash with --page, a page call name and its arguments. It then checks the exit
 * code or a shown OK dialog, the analytics action types recorded, and what the game's launcher
 * logged. The no-game test leaves an empty out/game so no fresh copy is laid, and its finally
 * removes that folder so later tests get a working copy again.
 */
using Xunit;

// The page's calls to the window, made by its stand-in, stubs/Page, on the real Form1.
public class PageTests
{
    static readonly string Game = Path.Combine(Flash.Out, "game");

    // stubs/start lays a new copy of stubs/game in out/ when there is no out/game.
    static void ClearGame()
    {
        if (Directory.Exists(Game))
        {
            Directory.Delete(Game, true);
        }
    }

    [Fact]
    public void LoginGameLogsInAndStartsTheGameWithTheLoginParameters()
    {
        ClearGame();
        using var flash = new Flash("--page", "LoginGame", "ticket1");
        Assert.True(flash.ExitedWithZero());
        Assert.Equal(new[] { 1, 18, 15 }, Flash.ActionTypes());
        // The stub login API answers with -game= plus the request's game_code and -ticket= plus
        // its channel_param, so this line shows the client sent ZLWS and the ticket unchanged, and
        // the launcher got both words in that order.
        Assert.Equal("-game=ZLWS -ticket=ticket1", File.ReadAllText(Path.Combine(Game, "Launcher.log")).Trim());
    }

    [Fact]
    public void LoginGameWithTheAnalyticsServiceDownStillStartsTheGame()
    {
        ClearGame();
        // The analytics host is left out here, so no action types are checked and only the
        // launcher's log proves the game started.
        using var flash = Flash.Without("http://dssp.analytics.example", "--page", "LoginGame", "ticket1");
        Assert.True(flash.ExitedWithZero());
        Assert.Equal("-game=ZLWS -ticket=ticket1", File.ReadAllText(Path.Combine(Game, "Launcher.log")).Trim());
    }

    [Fact]
    public void LoginGameWithAnEmptyTicketIsRefusedWithAMessage()
    {
        using var flash = new Flash("--page", "LoginGame", "");
        Assert.True(Flash.WaitFor(() => Flash.Shown("OK") != null));
        Assert.Equal(new[] { 1, 17 }, Flash.ActionTypes());
    }

    [Fact]
    public void LoginGameWithNoGameReportsTheFailureWithAMessage()
    {
        ClearGame();
        Directory.CreateDirectory(Game);
        try
        {
            using var flash = new Flash("--page", "LoginGame", "ticket1");
            Assert.True(Flash.WaitFor(() => Flash.Shown("OK") != null));
            Assert.Equal(new[] { 1, 18, 16 }, Flash.ActionTypes());
        }
        finally
        {
            ClearGame();
        }
    }

    [Fact]
    public void WndMinimazedHidesTheWindow()
    {
        using var flash = new Flash("--page", "WndMinimazed");
        // Passes only once the listed window is both unmapped and flagged to skip the taskbar, and
        // WaitFor keeps retrying until both hold.
        Assert.True(Flash.WaitFor(() => Flash.Listed() is { } id && Flash.Run("xwininfo", "-id " + id).Contains("IsUnMapped")
            && Flash.Run("xprop", "-id " + id).Contains("_NET_WM_STATE_SKIP_TASKBAR")));
    }
}
