/*
 * Checks the shared UI services: UIManager's current screen, WarningWindowManager's message boxes,
 * the button click sound, the HelpBook and EventManager's slide check. Go starts with English
 * strings and dismisses the login message box. EventManager.BlockEventRecive is static, so the
 * slide test resets it in finally.
 */
using System.Linq;
using Beltera;
using IxsaLin;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The UI framework: screens, message boxes, UI sounds, help book, slide check (the label warning is in
/// MainScreenTests, the Retry box in NetworkTests).
/// </summary>
public class FrameworkTests {
    const string Box = "Canvas/MessageBox/";

    static void Go() {
        PlayerPrefs.DeleteKey("Language");
        Game.Start();
        Game.Run("click " + Box + "OkBtn");
    }

    [Fact]
    public void ScreensOpenWithTheirParamsAndCloseRefreshingTheLabels() {
        Go();
        int id = GameManger.Instance.MapNpcs.Keys.First();
        Assert.Contains("FightUI/MainPanel/EnemyName: " + GameManger.Instance.MapNpcs[id].name, Game.Run("click Npc" + id));
        // Gold is changed while the fight screen is open, so 999 on the main screen shows that its
        // labels refresh when the fight screen closes.
        Game.Player.gold = 999;
        Game.Run("click Canvas/FightUI/MainPanel/SurrenderBtn");
        string s = Game.Run("click " + Box + "OkBtn");
        Assert.Contains("Canvas/MainUI/GoldLabel: 999", s);
        Assert.DoesNotContain("FightUI", s);
        Assert.Equal(EnumUIType.MainUI, UIManager.Instance.CurrentUI);
        Game.Run("click Canvas/MainUI/OpenGoldUIBtn");
        Assert.Equal(EnumUIType.BuyGoldUI, UIManager.Instance.CurrentUI);
        Assert.NotNull(GameObject.Find("Canvas/BuyGoldUI"));
    }

    [Fact]
    public void MessageBoxesShowTheirButtonsAndCallTheirActions() {
        Go();
        // With no team members set, FightBtn answers with a one-button OK box.
        Game.Player.mon1 = Game.Player.mon2 = Game.Player.mon3 = -1;
        Assert.Contains(Box + "OkBtn/Text: OK", Game.Run("click Canvas/MainUI/FightBtn"));
        Assert.DoesNotContain("MessageBox", Game.Run("click " + Box + "OkBtn"));

        bool cancelled = false;
        var yesNo = new WarningMessage(WarningMessage.MessageEnumType.YesOrNoWarning, "T", "M", "Y", "N");
        // The cancel action passed in is called when CancelBtn is clicked, and the box goes away.
        WarningWindowManager.Instance.ShowMesasgeBox(yesNo, null, () => cancelled = true);
        Assert.DoesNotContain("MessageBox", Game.Run("click " + Box + "CancelBtn"));
        Assert.True(cancelled);
        WarningWindowManager.Instance.ShowMesasgeBox(yesNo, null, null);
        // Null actions still show the box; the short wait lets its labels render.
        Assert.Contains(Box + "CancelBtn/Text: N", Game.Run("wait 0.1"));
        WarningWindowManager.Instance.RemoveOriginInstance();
        Assert.DoesNotContain("MessageBox", Game.Run("wait 0.1"));
    }

    [Fact]
    public void ButtonClickSoundPlaysOnlyWhileSoundIsOn() {
        Go();
        Game.Run("click Canvas/MainUI/TaskBtn");
        Assert.Contains("sound: Audio/buttonClick", Game.Run("click TaskMap/Quit"));
        GameManger.Instance.SoundOn = false;
        Game.Run("click Canvas/MainUI/TaskBtn");
        Assert.DoesNotContain("sound:", Game.Run("click TaskMap/Quit"));
    }

    [Fact]
    public void HelpBookShowsOnePageAtATime() {
        Go();
        HelpBook book = Game.Find<HelpBook>("Canvas/HelpBook");
        string Page(string command) {
            string s = Game.Run(command);
            // Page checks that the book holds exactly one page child. It returns that page's name,
            // with "+" when both Next and Previous appear in the output.
            Assert.Equal(1, book.ParentTrans.childCount);
            return book.ParentTrans.GetChild(0).name + (s.Contains("HelpBook/NextBtn") && s.Contains("HelpBook/PreviousBtn") ? "+" : "");
        }
        Assert.False(book.gameObject.activeSelf);
        book.Show(EnumUIType.BallUI);
        // BallUI has two pages with navigation, so Next and Previous move between Page0 and Page1.
        Assert.Equal("Page0(Clone)+", Page("wait 0.1"));
        Assert.Equal("Page1(Clone)+", Page("click Canvas/HelpBook/NextBtn"));
        Assert.Equal("Page0(Clone)+", Page("click Canvas/HelpBook/PreviousBtn"));
        book.Show(EnumUIType.CaughtPetUI);
        // CaughtPetUI and TreasureHunterUI each show a single page with no navigation.
        Assert.Equal("Page2(Clone)", Page("wait 0.1"));
        book.Show(EnumUIType.TreasureHunterUI);
        Assert.Equal("Page3(Clone)", Page("wait 0.1"));
        Game.Run("click Canvas/HelpBook/OkBtn");
        book.Show(EnumUIType.ShopUI);
        // After OkBtn, ShopUI brings up no help page and the book stays hidden.
        Assert.False(book.gameObject.activeSelf);
    }

    [Fact]
    public void SlideIsValidOnlyOnTheFreeMainScreen() {
        Go();
        try {
            // A slide counts only on the main screen with nothing else going on. An open task map,
            // a selected joystick handle, BlockEventRecive or the ranking screen each make it
            // invalid.
            Assert.True(EventManager.IsValidSlide());
            Game.Run("click Canvas/MainUI/TaskBtn");
            Assert.False(EventManager.IsValidSlide());
            Game.Run("click TaskMap/Quit");
            EventSystem.current.SetSelectedGameObject(GameObject.Find("Canvas/MainUI/JoyStick/Handle"));
            Assert.False(EventManager.IsValidSlide());
            EventSystem.current.SetSelectedGameObject(null);
            EventManager.BlockEventRecive = true;
            Assert.False(EventManager.IsValidSlide());
            EventManager.BlockEventRecive = false;
            Assert.True(EventManager.IsValidSlide());
            Game.Run("click Canvas/MainUI/CupBtn");
            Assert.False(EventManager.IsValidSlide());
        } finally { EventManager.BlockEventRecive = false; }
    }
}
