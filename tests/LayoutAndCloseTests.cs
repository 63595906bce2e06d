/*
 * Checks that the history grid takes its spacing and cell size from the screen's aspect ratio and
 * that the close button loads the main menu while the sound manager stays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LayoutAndCloseTests : SceneTest
{
    /// <summary>
    /// 1920 by 1080 is about 1.78 and takes the phone values, while 1280 by 800 is 1.6 and keeps
    /// the others.
    /// </summary>
    [Theory]
    [InlineData(1920, 1080, 11, 75)]
    [InlineData(1280, 800, 25, 80)]
    public void History_grid_takes_phone_values_only_for_an_aspect_ratio_from_1_7_to_1_8(int width, int height, float spacingX, float cell)
    {
        StartScene(width, height);
        GridLayoutGroup grid = Find<GridLayoutGroup>("History");
        Assert.Equal(spacingX, grid.spacing.x);
        Assert.Equal(10, grid.spacing.y);
        Assert.Equal(cell, grid.cellSize.x);
        Assert.Equal(cell, grid.cellSize.y);
    }

    [Fact]
    public void Close_button_loads_the_main_menu()
    {
        StartScene();
        Type("click CloseButton");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("Roulette"));
        Assert.NotNull(GameObject.Find("SoundManager"));
    }
}
