/*
 * Checks cloud saves of player progress. SaveCloud writes a player state holding one finished
 * level under the key PlayerState, and CloudCopy reads that state back. Signing in is expected to
 * merge the cloud copy into local state, and the next level load is expected to write the merged
 * list. With login disabled, neither the merge nor a manual save reaches the cloud.
 */
using Cloud;
using RayTrace.GUI;
using Xunit;

public class CloudTests : Game
{
    static PlayerState.Data CloudCopy => PlayerState.Data.FromBytes(SavedGames.Load("PlayerState"));

    static void SaveCloud(string level)
    {
        var data = new PlayerState.Data();
        data.LevelsDone.Add(level);
        SavedGames.Save("PlayerState", data.ToBytes());
    }

    [Fact]
    public void SignInMergesCloudCopyAndNextWritesIt()
    {
        SaveCloud("Box2/Level01");
        Start();
        Assert.True(GameCore.Instance.Authenticated);
        Assert.Contains("Box2/Level01", State.Get(s => s.LevelsDone));

        FlowTests.PlayAt("Box1/Level01");
        Solve();
        // Solving alone leaves the cloud copy unchanged; the write comes with the Next load.
        Assert.DoesNotContain("Box1/Level01", CloudCopy.LevelsDone);
        FlowTests.Load(Button("Next"));
        Assert.Equal(new[] { "Box1/Level01", "Box2/Level01" }, CloudCopy.LevelsDone);
    }

    [Fact]
    public void LoginDisabledKeepsCloudOff()
    {
        SaveCloud("Box2/Level01");
        GameCore.PlayerPrefsHelper.LoginDisabled = true;
        Start();
        Assert.False(GameCore.Instance.Authenticated);
        // Local state stays empty, so the cloud copy was not merged.
        Assert.Empty(State.Get(s => s.LevelsDone));

        State.Set(s => s.LevelsDone.Add("Box1/Level01"));
        GameCore.Instance.SocialManager.TrySaveToCloud();
        // The manual save leaves the cloud copy holding only Box2/Level01.
        Assert.Equal(new[] { "Box2/Level01" }, CloudCopy.LevelsDone);
    }
}
