using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// UIManager over the first commit's UISystem/UIFactory, with the engine stand-in's prefab placeholders.
[Collection("Engine")]
public class UITests : IDisposable
{
    readonly UIManager ui;

    public UITests()
    {
        EngineLoop.Reset();
        UIManager.InputsEnabled = true;
        ui = new GameObject("UIManager").AddComponent<UIManager>();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void ShowHideAndGetShareOneInstancePerClass()
    {
        List<string> events = new List<string>();
        UIConnectingPage page = ui.Get<UIConnectingPage>();
        page.ShowStart += o => events.Add("ShowStart");
        page.ShowEnd += o => events.Add("ShowEnd");
        page.HideStart += o => events.Add("HideStart");
        page.HideEnd += o => events.Add("HideEnd");

        Assert.False(page.gameObject.activeSelf);
        Assert.Same(page, ui.Show<UIConnectingPage>());
        Assert.True(ui.IsActiveInScene<UIConnectingPage>());
        Assert.Same(ui.CanvasForeground, page.transform.parent);

        Assert.Same(page, ui.Hide<UIConnectingPage>());
        Assert.False(page.gameObject.activeSelf);
        Assert.False(ui.IsActiveInScene<UIConnectingPage>());
        // Hiding what is already hidden runs no callbacks.
        ui.Hide<UIConnectingPage>();
        Assert.Equal(new[] { "ShowStart", "ShowEnd", "HideStart", "HideEnd" }, events);
    }

    [Fact]
    public void ShowingAPageHidesTheOtherPageAndKeepsThePopups()
    {
        UIConnectingPage connecting = ui.Show<UIConnectingPage>();
        UIWaitingPopup waiting = ui.Show<UIWaitingPopup>();

        UITutorialIngamePage tutorial = ui.Show<UITutorialIngamePage>();

        Assert.False(connecting.gameObject.activeSelf);
        Assert.True(tutorial.gameObject.activeSelf);
        Assert.True(waiting.gameObject.activeSelf);
        // Popups are drawn over pages, whatever the order they were shown in.
        Assert.True(DrawOrder(waiting) > DrawOrder(tutorial));
    }

    [Fact]
    public void HideAllHidesEveryShownObjectOfTheType()
    {
        UIConnectingPage page = ui.Show<UIConnectingPage>();
        UIWaitingPopup waiting = ui.Show<UIWaitingPopup>();
        UIWaitConnectPopup waitConnect = ui.Show<UIWaitConnectPopup>();

        ui.HideAll<UIPopup>();

        Assert.False(waiting.gameObject.activeSelf);
        Assert.False(waitConnect.gameObject.activeSelf);
        Assert.True(page.gameObject.activeSelf);
    }

    [Fact]
    public void BackButtonGoesToTheTopPopupThenToThePage()
    {
        UIConnectingPage page = ui.Show<UIConnectingPage>();
        UIWaitingPopup first = ui.Show<UIWaitingPopup>();
        UIWaitConnectPopup second = ui.Show<UIWaitConnectPopup>();
        Assert.True(second.Offset > first.Offset);

        UIManager.InputsEnabled = false;
        ui.HandleBackButton();
        Assert.True(second.gameObject.activeSelf);

        UIManager.InputsEnabled = true;
        ui.HandleBackButton();
        Assert.False(second.gameObject.activeSelf);
        Assert.True(first.gameObject.activeSelf);

        ui.HandleBackButton();
        Assert.False(first.gameObject.activeSelf);

        // The connecting page cannot be left with the back key.
        ui.HandleBackButton();
        Assert.True(page.gameObject.activeSelf);
    }

    static int DrawOrder(Component obj)
    {
        Transform parent = obj.transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == obj.transform)
            {
                return i;
            }
        }
        return -1;
    }
}
