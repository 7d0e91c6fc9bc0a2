using System.Collections.Generic;
using UnityEngine;
using Xunit;

// ConfigurationParser is static: run with the other tests that use it, not beside them.
[Collection("Engine")]
public class LibrariesTests
{
    [Fact]
    public void ConfigSheetsReadThroughTheJsonShapes()
    {
        string text = "{\"sheet\":[{\"id\":7,\"speed\":2.5,\"name\":\"driver\",\"on\":true,\"none\":null},5]}";
        Dictionary<string, object> config = SBS.JSON.Json.Deserialize(text) as Dictionary<string, object>;
        List<object> sheet = config["sheet"] as List<object>;
        Dictionary<string, object> row = sheet[0] as Dictionary<string, object>;
        Assert.IsType<long>(row["id"]);
        Assert.IsType<double>(row["speed"]);
        Assert.Null(row["none"]);

        ConfigurationParser.Initialize(config);
        List<ConfigurationRow> rows = ConfigurationParser.GetList("sheet");
        Assert.Equal(2, rows.Count);
        Assert.Equal(7, rows[0].GetInt("id", 0));
        Assert.Equal(2.5f, rows[0].GetFloat("speed", 0f));
        Assert.Equal("driver", rows[0].GetString("name"));
        Assert.True(rows[0].GetBool("on"));
        Assert.Equal(string.Empty, rows[1].GetString("id"));
        Assert.Empty(ConfigurationParser.GetList("missing"));
    }

    [Fact]
    public void TheBackKeyReachesTheTopPopup()
    {
        EngineLoop.Reset();
        UIManager.InputsEnabled = true;
        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        new GameObject("GolfBackButton").AddComponent<GolfBackButton>();
        ui.Show<UIConnectingPage>();
        UIWaitingPopup popup = ui.Show<UIWaitingPopup>();
        EngineLoop.Step();

        EngineLoop.SetKey(KeyCode.Escape, true);
        EngineLoop.RunFor(1f);
        EngineLoop.SetKey(KeyCode.Escape, false);

        Assert.False(popup.gameObject.activeSelf);
        Assert.True(ui.IsActiveInScene<UIConnectingPage>());
        EngineLoop.Reset();
    }
}
