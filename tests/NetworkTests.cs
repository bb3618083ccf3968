/*
 * Starts with the server unreachable, then checks that the error box offers only Retry and that
 * Retry logs in once the server is back. Unreachable is static, so finally resets it for the other
 * tests.
 */
using Beltera;
using Xunit;

/// <summary>
/// The log-in and the network error (the store's refusal is in ArenaTests).
/// </summary>
public class NetworkTests {
    [Fact]
    public void NetworkErrorOffersRetryThatLogsIn() {
        UnityEngine.PlayerPrefs.DeleteKey("Language");
        try {
            string screen = Game.Start(reachable: false) + Game.Run("wait 2");
            Assert.Contains("MessageBox/Title: Error\nCanvas/MessageBox/Content: Network error.", screen);
            Assert.Contains("MessageBox/OkBtn/Text: Retry", screen);
            Assert.DoesNotContain("CancelBtn", screen);
            // Loading completes to 100% but the main screen never opens.
            Assert.Contains("ProgressText: 100%", screen);
            Assert.DoesNotContain("MainUI", screen);
            GameServer.Unreachable = false;
            Assert.Contains("MainUI/CupsLabel: 40", Game.Run("click Canvas/MessageBox/OkBtn", "wait 1"));
        } finally {
            GameServer.Unreachable = false;
        }
    }
}
