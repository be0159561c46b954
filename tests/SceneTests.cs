/*
 * Checks two scene transitions: the Logo scene's enter button leads to Loading with UI queued
 * next, and Loading grows its bar frame by frame before activating UI. Each test starts from
 * World.Start, so no objects or save data carry over between tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests
{
    [Fact]
    public void LogoShowsItsPrefabAndEnterGameLoadsTheLoadingScene()
    {
        World.Start("Logo");
        GameObject button = World.Find("Btn_EnterGame");
        // The button sits two levels under MainMenuUIParent, so the whole prefab hierarchy was
        // instantiated.
        Assert.Equal("MainMenuUIParent", button.transform.parent.parent.name);

        Program.Run("click Btn_EnterGame");

        Assert.Equal("ui_choose", World.Find("GameAudio").GetComponent<AudioSource>().clip.name);
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.Equal("UI", Loading.NextScene);
    }

    [Fact]
    public void LoadingFillsTheBarThenActivatesTheNextScene()
    {
        World.Start();
        Loading.NextScene = "UI";
        Host.LoadScene("Loading");
        List<int> widths = new List<int>();
        int shown = 0;
        UISprite bar = null;
        UILabel label = null;
        while (Application.loadedLevelName == "Loading" && widths.Count < 500)
        {
            Host.Frame();
            // The cast to object skips Unity's overloaded null check, so the widget lookup runs
            // only on the first frame.
            if ((object)bar == null)
            {
                for (int i = 1; i <= 4; i++) if (World.Find("role" + i) != null) shown++;
                bar = World.Find("loading").GetComponent<UISprite>();
                label = World.Find("loadinglabel").GetComponent<UILabel>();
            }
            widths.Add(bar.width);
            // The label is the width as a share of 1820, rounded: width 910 gives "50%".
            Assert.Equal(Mathf.Round(bar.width / 1820f * 100) + "%", label.text);
        }

        Assert.Equal(1, shown);
        Assert.Equal(20, widths[0]);
        // Width 1642 marks the jump once loading completes; reaching 1820 from there takes 89
        // frames of 2 each.
        int fast = widths.IndexOf(1642);
        Assert.True(fast > 2, "the bar climbs over several frames while the level loads");
        for (int i = 1; i < fast; i++) Assert.True(widths[i] > widths[i - 1] && widths[i] < 1640);
        for (int i = fast + 1; i < widths.Count; i++) Assert.Equal(widths[i - 1] + 2, widths[i]);
        Assert.Equal(1820, widths[widths.Count - 1]);
        Assert.Equal("UI", Application.loadedLevelName);
    }
}
