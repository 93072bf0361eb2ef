/*
 * Exercises PlayerState save data and the StaticLevelData unlock rules. The tests cover merging
 * saves from bytes, the ToBytes/FromBytes round trip, clearing state, recovery from a corrupt save
 * file, and which levels and boxes count as locked. Most checks read the file at PlayerState.Path,
 * or go through State.Get, after a State.Set or a merge.
 */
using System;
using System.IO;
using System.Linq;
using RayTrace.GUI;
using UnityEngine;
using Xunit;

public class ProgressTests : Game
{
    /// <summary>
    /// Builds serialized save data in which every listed level also unlocks its box, taken as the
    /// text before '/': "Box2/Level01" gives "Box2".
    /// </summary>
    static byte[] Bytes(bool tutorial, double seconds, params string[] levels)
    {
        var data = new PlayerState.Data { TutorialPassed = tutorial, TotalTimePlayed = TimeSpan.FromSeconds(seconds) };
        data.LevelsDone.AddRange(levels);
        data.BoxesUnlocked.AddRange(levels.Select(l => l.Split('/')[0]));
        return data.ToBytes();
    }

    [Fact]
    public void MergeUnitesLevelsBoxesTutorialAndKeepsLongerTime()
    {
        Start();
        State.Set(s => s.LevelsDone.Add("Box1/Level01"));
        // The merge unions the level and box lists and ORs the tutorial flag.
        State.MergeWith(Bytes(true, 100, "Box2/Level01"));
        // A save with a shorter time and no tutorial lowers neither value.
        State.MergeWith(Bytes(false, 5));

        // Reading the file directly shows that the merge was saved.
        var saved = JsonUtility.FromJson<PlayerState.Data>(File.ReadAllText(PlayerState.Path));
        Assert.Equal(new[] { "Box1/Level01", "Box2/Level01" }, saved.LevelsDone);
        Assert.Equal(new[] { "Box1", "Box2" }, saved.BoxesUnlocked);
        Assert.True(saved.TutorialPassed);
        // The range allows up to a second above the merged 100 seconds.
        Assert.InRange(saved.TotalTimePlayed.TotalSeconds, 100, 101);
    }

    [Fact]
    public void FromBytesTakesWhatToBytesWrote()
    {
        Start();
        State.Set(s =>
        {
            s.TutorialPassed = true;
            s.LevelsDone.Add("Box1/Level02");
            s.HintLevelId = "Box1/Level02";
        });
        var bytes = State.ToBytes();
        // Clearing the levels after the snapshot proves that FromBytes restores them.
        State.Set(s => s.LevelsDone.Clear());

        State.FromBytes(bytes);
        // Clearing the cache keeps the reads below from returning values held before FromBytes.
        State.ClearCache();
        Assert.Equal(new[] { "Box1/Level02" }, State.Get(s => s.LevelsDone));
        Assert.True(State.Get(s => s.TutorialPassed));
        Assert.Equal("Box1/Level02", State.Get(s => s.HintLevelId));
    }

    [Fact]
    public void ClearStateStartsAfresh()
    {
        Start();
        State.Set(s => s.LevelsDone.Add("Box1/Level01"));
        GameCore.PlayerPrefsHelper.LastLevelId = "Box1/Level02";
        GameCore.PlayerPrefsHelper.DontAskToRate = true;

        // ClearState empties the done levels but leaves Box1 unlocked, sets LastLevelId back to
        // Box1/Level01 and turns DontAskToRate off.
        PlayerState.ClearState();
        Assert.Empty(State.Get(s => s.LevelsDone));
        Assert.Equal(new[] { "Box1" }, State.Get(s => s.BoxesUnlocked));
        Assert.Equal("Box1/Level01", GameCore.PlayerPrefsHelper.LastLevelId);
        Assert.False(GameCore.PlayerPrefsHelper.DontAskToRate);
    }

    [Fact]
    public void CorruptFileGivesFreshStateAndReportsIt()
    {
        // The bad file is written before Start, so loading meets invalid JSON.
        File.WriteAllText(PlayerState.Path, "{ not json");
        Start();
        // The failure is logged as a message that starts with "Analytics " followed by the
        // exception event name.
        Assert.Contains(RaytraceLogger.Instance.LogMessages, m => m.Message.StartsWith("Analytics " + AnalyticsHelper.Exception));
        Assert.Empty(State.Get(s => s.LevelsDone));
        // The file is rewritten with valid, fresh data, and the Play button still appears.
        Assert.NotNull(JsonUtility.FromJson<PlayerState.Data>(File.ReadAllText(PlayerState.Path)));
        Assert.True(Button("Play"));
    }

    [Fact]
    public void BoxUnlockRules()
    {
        Start();
        var first = StaticLevelData.LevelData("Box1/Level02");
        Assert.Equal(2, first.NextBoxCounter);
        Assert.Equal("Box2", first.NextBox.FolderNameId);
        Assert.Equal("Box1/Level03", first.NextLevel.PathId);
        Assert.True(first.Locked(first.NextLevel));
        Assert.False(first.Locked(StaticLevelData.SceneById("Box1/Level01")));
        Assert.False(first.NextLevelIsFromBoxThatIsLocked);
        Assert.Equal("Box1", StaticLevelData.LevelData("Box1/Level01").CurrentBox.FolderNameId);
        Assert.Equal("Box2", StaticLevelData.LevelData("Box2/Level01").CurrentBox.FolderNameId);

        var last = StaticLevelData.LevelData("Box1/Level03");
        // Level03 is the last level in Box1, so its next level comes from Box2, which is still
        // locked.
        Assert.True(last.NextLevelIsFromBoxThatIsLocked);
        Assert.True(last.Locked(last.NextBox));
        Assert.False(last.Locked(last.CurrentBox));

        GameCore.PlayerPrefsHelper.LastLevelId = "Box1/Level03";
        // Called with no id, LevelData takes its current level from LastLevelId.
        Assert.Equal("Box1/Level03", StaticLevelData.LevelData().Cur.PathId);
        State.Set(s => s.LevelsDone.Add("Box1/Level01"));
        Assert.Equal(1, StaticLevelData.LevelData().NextBoxCounter);
        Assert.Equal("Box1/Level01", StaticLevelData.LevelData().Cur.PathId);
        State.Set(s => s.BoxesUnlocked.Add("Box2"));
        last = StaticLevelData.LevelData("Box1/Level03");
        Assert.False(last.NextLevelIsFromBoxThatIsLocked);
        // LevelGroups[1] is Box2, which is unlocked now.
        Assert.False(last.Locked(StaticLevelData.Instance.LevelGroups[1]));
    }
}
