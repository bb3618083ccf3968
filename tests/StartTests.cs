/*
 * Starts a new account in English and checks the loading screen, then the main screen's starting
 * values: 40 cups, 300 gold, 3 lures, 2 boots, and a gift countdown under twenty seconds.
 */
using Xunit;

/// <summary>
/// The start goes from the loading screen to the main screen.
/// </summary>
public class StartTests {
    [Fact]
    public void LoadingSceneLeadsToTheMainScreen() {
        UnityEngine.PlayerPrefs.DeleteKey("Language");
        string screen = Game.Start();
        Assert.Contains("Canvas/LoadingText: Loading.", screen);
        Assert.Contains("Canvas/PetNameLabel: ", screen);
        Assert.Contains("Canvas/ProgressText: 100%", screen);
        Assert.Contains("Canvas/MainUI/CupsLabel: 40", screen);
        Assert.Contains("Canvas/MainUI/GoldLabel: 300", screen);
        Assert.Contains("Canvas/MainUI/BlureBtn/Text: 3", screen);
        Assert.Contains("Canvas/MainUI/BootBtn/Label: 2", screen);
        Assert.Contains("Canvas/MainUI/GetRewardBtn/Text: 00:00:1", screen);
    }
}
