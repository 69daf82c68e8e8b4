/*
 * Drives a LoadLevel component and a UnityAnalyticsWiz component through the Host frame loop, then
 * checks what each does: the level load is put off until the frame ends, and the analytics start
 * takes place on the first step.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

public class LevelLoadingTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LoadLoadsTheNamedLevelAtTheEndOfTheFrame(bool isAsync)
    {
        TestScene.Empty();
        bool built = false;
        Host.RegisterScene("next", () => built = new GameObject("NextRoot") != null);
        LoadLevel load = new GameObject("Button").AddComponent<LoadLevel>();
        load.levelName = "next";
        load.isAsync = isAsync;

        load.Load();
        // No step has run yet, so the registered scene builder has not run either.
        Assert.False(built);
        Host.Step();

        Assert.True(built);
        Assert.Equal("next", Host.loadedLevel);
        Assert.True(load == null, "the old scene ends when the level loads");
    }

    [Fact]
    public void AnalyticsStartsWithTheProjectIdOnStart()
    {
        TestScene.Empty();
        UnityAnalyticsWiz wiz = new GameObject("Analytics").AddComponent<UnityAnalyticsWiz>();
        wiz.projID = "project-7";
        Assert.Null(UnityAnalytics.startedProjectId);

        Host.Step();

        Assert.Equal("project-7", UnityAnalytics.startedProjectId);
    }
}
