/*
 * Checks the first steps of play: the launch reaches the main menu with its prefab open, tapping
 * to run reaches the run state with obstacles ahead, and the resume prompt holds its action until
 * its countdown ends.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void UIManagerReachesTheMainMenuAndOpensItsPrefab()
    {
        TestGame.Launch();
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);
        Assert.NotNull(TestGame.OpenMenu.GetComponent<GUIScreenMainMenu>());
        Assert.True(TestGame.OpenMenu.activeInHierarchy);
        TestGame.NoErrors();
    }

    [Fact]
    public void TapToRunLoadsTheInGameSceneAndReachesTheRunStateWithObstaclesAhead()
    {
        TestGame.Launch();
        TestGame.StartRun();
        Assert.Equal(GjGuiStateType.ingame, TestGame.Menu);
        Assert.Equal(GjGameManager.GjGameState.eStateRun, TestGame.State);
        float playerX = GjPlayerController.instance.playerWhite.transform.position.x;
        // At least one obstacle must already lie to the right of the white player.
        Assert.Contains(Object.FindObjectsOfType<GjObstacle>(), o => o.transform.position.x > playerX);
        TestGame.NoErrors();
    }

    [Fact]
    public void ResumePrompterRunsItsActionOnlyWhenTheCountdownEnds()
    {
        TestGame.Launch();
        bool ran = false;
        GjResumePrompter.Prompt(() => ran = true);
        Assert.True(GjResumePrompter.isPrompting);
        Commands.Wait(2.5f);
        Assert.False(ran);
        Assert.True(GjResumePrompter.isPrompting);
        // The action runs somewhere between 2.5 and 3.5 seconds after the prompt.
        Commands.Wait(1f);
        Assert.True(ran);
        Assert.False(GjResumePrompter.isPrompting);
    }
}
