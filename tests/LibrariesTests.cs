/*
 * Parses a small JSON sheet with SBS.JSON, hands it to the static ConfigurationParser, and reads
 * typed values back from the rows.
 */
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
        // The second element is a bare number, not an object, yet it still counts as a row; its
        // missing "id" reads as an empty string.
        string text = "{\"sheet\":[{\"id\":7,\"speed\":2.5,\"name\":\"driver\",\"on\":true,\"none\":null},5]}";
        Dictionary<string, object> config = SBS.JSON.Json.Deserialize(text) as Dictionary<string, object>;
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

}
