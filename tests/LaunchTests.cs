/*
 * Drives a first launch and a relaunch through the shared GameTest helpers: the first launch
 * creates the save with a cohort among 0 to 2 and that cohort's player type, and stays on page 15
 * past seven seconds; the relaunch finds the save file and counts a second login.
 */
using System.IO;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchMakesTheSaveAndASecondLaunchLoadsIt()
    {
        Launch();
        Assert.Equal(15, Page);
        Assert.Contains(Save.CohortId, new[] { 0, 1, 2 });
        Assert.Equal(Game.cohortList[Save.CohortId].gameplay.PlayerType, Save.CurrentPlayerType);
        Assert.Equal("endless1", Save.MainEndless);
        Assert.Equal(1, Save.TotalLogin);
        Host.Wait(7);
        Assert.Equal(15, Page);
        Host.Wait(1.5f);
        Assert.Equal(0, Page);

        Relaunch();
        Assert.True(File.Exists(savePath));
        Assert.True(Game.hasSavedGames);
        Assert.Equal(2, Save.TotalLogin);
        // A returning player waits the shorter time.
        Host.Wait(4.5f);
        Assert.Equal(0, Page);
    }
}
