/*
 * Checks the pause cycle in a level built by World.Level. Escape enters inPause with time scale 0
 * and shows the pause menu. A second Escape resumes at scale 1 and writes settings.ds. The home
 * button pair then returns to the main menu.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
    [Fact]
    public void J50_PauseResumeAndHome()
    {
        Level level = World.Level();
        // An empty MainMenu builder is enough, since only the scene name is checked.
        Host.AddScene("MainMenu", 1, () => { });
        Host.Step();

        Host.Press("Escape");
        Host.Step();
        Host.Release("Escape");
        Assert.Equal(GameStateType.inPause, level.controller.currentGameState);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(level.hud.pauseMenu.pauseMenuUI.activeSelf);

        Host.Press("Escape");
        Host.Step();
        Host.Release("Escape");
        Assert.Equal(GameStateType.inGame, level.controller.currentGameState);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(File.Exists(Path.Combine(saveDir, "settings.ds")));

        level.hud.pauseMenu.SwitchPause();
        level.hud.pauseMenu.HomeGameBtn();
        level.hud.pauseMenu.HomeBtn();
        Host.Run(1.5f);
        Assert.Equal("MainMenu", Host.scene);
    }
}
