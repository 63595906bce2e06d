/*
 * Tests the advance-draw picker in the scene that SceneTest builds, driving the count input, the
 * select-all toggle and the clear button by typed commands and reading the picks back as draw ids.
 * Draws load from the local game server, and without it only a logged error is expected.
 */
using DusKaDum;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdvanceDrawTests : SceneTest
{
    static AdvanceDraw Draws => Find<AdvanceDraw>("AdvanceDraw");

    /// <summary>
    /// Joins the picked ids with spaces, so no pick reads as "" and three picks read as "d2 d3 d4".
    /// </summary>
    static string Picked => string.Join(" ", Draws.GetSelectedAdvanceDrawIds());

    [Fact]
    public void Draws_load_from_the_server_and_a_count_picks_the_first_open_ones()
    {
        StartServer();
        StartScene();
        Transform list = GameObject.Find("DrawList").transform;
        Assert.Equal(5, list.childCount);
        Assert.Equal("10:00 10:15", list.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        // The first draw cannot be toggled, so a count starts from the second draw: 3 gives d2, d3
        // and d4.
        Assert.False(list.GetChild(0).GetComponent<Toggle>().interactable);
        Assert.True(list.GetChild(1).GetComponent<Toggle>().interactable);
        Assert.False(Draws.IsAnyAdvanceDrawSelected());

        Type("type CountInput 3");
        Assert.Equal("d2 d3 d4", Picked);
        Assert.True(Draws.IsAnyAdvanceDrawSelected());
    }

    [Fact]
    public void Count_text_that_is_no_number_keeps_the_picks_and_an_empty_count_clears()
    {
        StartServer();
        StartScene();
        // After a count of 2, text that is no number leaves d2 and d3 picked.
        Type("type CountInput 2", "type CountInput abc");
        Assert.Equal("d2 d3", Picked);
        Type("type CountInput 0");
        Assert.Equal("", Picked);
        // A count of 9 is more than the four open draws, and the bare command then leaves the
        // count empty, which clears the picks.
        Type("type CountInput 9", "type CountInput");
        Assert.Equal("", Picked);
    }

    [Fact]
    public void Select_all_picks_every_open_draw_and_clear_clears_all()
    {
        StartServer();
        StartScene();
        // Select all replaces the picks from the count and empties the count input, and typing a
        // count again turns select all off.
        Type("type CountInput 1", "toggle SelectAll on");
        Assert.Equal("d2 d3 d4 d5", Picked);
        Assert.Equal("", Find<TMP_InputField>("CountInput").text);

        Type("type CountInput 1");
        Assert.False(Find<Toggle>("SelectAll").isOn);
        Assert.Equal("d2", Picked);

        Type("toggle SelectAll on", "click ClearButton");
        Assert.False(Draws.IsAnyAdvanceDrawSelected());
        Assert.False(Find<Toggle>("SelectAll").isOn);
    }

    [Fact]
    public void A_failed_request_logs_an_error_and_the_list_stays_empty()
    {
        StartScene();
        Assert.Contains("Error: API Error", Output);
        Assert.Equal(0, GameObject.Find("DrawList").transform.childCount);
    }
}
