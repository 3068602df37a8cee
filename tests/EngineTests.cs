/*
 * Checks that GuiManager.HidePanel leaves the panel active until its animator reaches the close
 * state over two frames, then deactivates it and resets Time.timeScale from 0.5 to 1.
 */
using UnityEngine;
using Xunit;

public class EngineTests : TestBase
{
    [Fact]
    public void HidePanelDeactivatesThePanelOnceItsAnimatorReachesClose()
    {
        var manager = new GameObject("GuiManager").AddComponent<GuiManager>();
        var panel = Build.Panel("Panel", null, true);
        Time.timeScale = 0.5f;

        manager.HidePanel(panel);
        Assert.True(panel.activeSelf);
        Engine.Frame();
        Engine.Frame();

        Assert.False(panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }
}
