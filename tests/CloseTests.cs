/*
 * Two xunit tests delete sendMsg.log and flashId.txt first, so every check reads only what the run
 * under test wrote. The second test starts a Flash and disposes it once its window is shown, then
 * expects the GameExit run to send the id kept by that earlier run.
 */
using Xunit;

// What CloseWindow sends to sendMsg.exe: "1 <window id> <timestamp>", the id being the one kept in flashId.txt.
public class CloseTests
{
    static readonly string Sent = Path.Combine(Flash.Out, "sendMsg.log");
    static readonly string Kept = Path.Combine(Flash.Out, "flashId.txt");

    static void Clear()
    {
        File.Delete(Sent);
        File.Delete(Kept);
    }

    static void AssertSentTheKeptId()
    {
        var words = File.ReadAllText(Sent).Trim().Split(' ');
        Assert.Equal(new[] { "1", File.ReadAllText(Kept).Trim() }, words[..2]);
        // The third word must be a Unix time in seconds from the last 60 seconds, so a millisecond
        // value would fall far above this range.
        Assert.InRange(long.Parse(words[2]), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
    }

    [Fact]
    public void CloseWindowRecordsEventFourteenAndSendsTheWindowsId()
    {
        Clear();
        using var flash = new Flash("--page", "CloseWindow", "0");
        Assert.True(flash.ExitedWithZero());
        Assert.Equal(new[] { 1, 14 }, Flash.ActionTypes());
        AssertSentTheKeptId();
    }

    [Fact]
    public void GameExitRecordsEventNineteenAndSendsTheSavedId()
    {
        Clear();
        using (var started = new Flash())
        {
            Assert.True(Flash.WaitFor(() => Flash.Shown() != null));
        }
        using var flash = new Flash("GameExit");
        Assert.True(flash.ExitedWithZero());
        Assert.Equal(new[] { 19 }, Flash.ActionTypes());
        AssertSentTheKeptId();
    }
}
