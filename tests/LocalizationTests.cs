/*
 * Checks which string table the game loads for the saved Language preference, and that a lookup
 * falls back to its key. Each test clears or sets the preference before Game.Start, and the
 * Chinese test deletes it afterwards so later tests run in English.
 */
using System.Collections.Generic;
using System.Text.Json;
using Beltera;
using Localization;
using UnityEngine;
using Xunit;

/// <summary>
/// Localization: the saved language picks the string table; a missing key comes back as itself.
/// </summary>
public class LocalizationTests {
    [Fact]
    public void NoSavedLanguageGivesEnglish() {
        PlayerPrefs.DeleteKey("Language");
        string s = Game.Start();
        Assert.Contains("Canvas/LoadingText: Loading.", s);
        Assert.Contains("Canvas/MessageBox/Content: Gold: " + GameManger.Instance.LoginReward, s);
        Assert.Equal(LanguageEnum.English, GameManger.Instance.CurrentLanguage);
    }

    [Fact]
    public void SavedChineseGivesChinese() {
        try {
            PlayerPrefs.SetInt("Language", (int)LanguageEnum.Chinese);
            string s = Game.Start();
            Assert.Contains("Canvas/LoadingText: 加载中.", s);
            Assert.Contains("Canvas/MessageBox/Title: 登录奖励", s);
            Assert.Contains("Canvas/MessageBox/OkBtn/Text: 确定", s);
            Assert.Equal(LanguageEnum.Chinese, GameManger.Instance.CurrentLanguage);
        } finally { PlayerPrefs.DeleteKey("Language"); }
    }

    [Fact]
    public void AMissingKeyComesBackAsItselfAndNoAskedKeyIsMissing() {
        PlayerPrefs.DeleteKey("Language");
        Game.Start();
        // A key missing from the table comes back unchanged.
        Assert.Equal("noSuchKey", LanguageService.Instance.GetLocalizeString("noSuchKey"));
        string[] keys = { "Loading", "Error", "Network error.", "Retry", "Login Reward", "Gold: ", "OK",
            "Advertisement is not ready", "Sorry", "You must have at least one beltera",
            "You must have at least 3 monsters to fight", "You must have at least one beltera to fight",
            "belteraWillBeHereSoon", "congratulations", "sorry", "youWin", "youLose", "Warning",
            "doYouReallyWantToLeaveTheBattle", "youWillLoseSeveralCups", "yes", "no" };
        foreach (LanguageEnum language in new[] { LanguageEnum.English, LanguageEnum.Chinese }) {
            // Each table is read from Resources at Localization/ plus the enum name, as a flat
            // JSON object of key to text. Every key the game asks for must be in both languages.
            var table = JsonSerializer.Deserialize<Dictionary<string, string>>(Resources.Load<TextAsset>("Localization/" + language).text);
            Assert.All(keys, key => Assert.True(table.ContainsKey(key), language + " lacks " + key));
        }
    }
}
