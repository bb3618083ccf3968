// The start: does the host's part and no more. It registers the two scenes and the prefabs (the editor's work,
// through the engine stand-in's prefab builder), loads the scene "Loading" and hands over to the typed commands.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using IxsaLin;
using Beltera;
using Object = UnityEngine.Object;

public static class Program {
    /// <summary>
    /// Boots the scenes, then reads typed commands from standard input until a line "quit" or the
    /// end of input. Each command prints its output and then the screen.
    /// </summary>
    static void Main() {
        Boot();
        Host.RunAll(Console.In);
    }

    /// <summary>
    /// Registers the scenes and prefabs, then loads "Loading" and shows the screen.
    /// </summary>
    public static void Boot() {
        // Reset comes first so Boot can run again in the same process. It marks every earlier
        // object destroyed, forgets prefabs and scenes, and sets the frame count back to 0.
        Host.Reset();
        // Prefabs are made before any scene loads, because the scene builders and the scripts they
        // start look them up by path in the registry that Host.Prefab fills.
        MakePrefabs();
        Host.RegisterScene("Loading", BuildLoading);
        Host.RegisterScene("Main", BuildMain);
        // LoadScene runs BuildLoading at once, so Screen already prints the loading canvas's
        // texts.
        Host.LoadScene("Loading");
        Host.Screen();
    }

    static void BuildLoading() {
        // Prefabs are assets that Walk and FindPath skip. Only the spawned copy shows on screen
        // and answers typed paths that start with "Canvas".
        Loading loading = Host.Prefab<Loading>("Scenes/Loading/Canvas");
        Spawn(loading, "Canvas");
    }

    static void BuildMain() {
        Camera camera = Host.Prefab<Camera>("Scenes/Main/Main Camera");
        // The tag and AdManager go on the prefab before spawning, so the copy carries both, since
        // Clone copies the tag and every component.
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<AdManager>();
        Spawn(camera, "Main Camera");
        Spawn(Host.Prefab<EventSystem>("Scenes/Main/EventSystem"), "EventSystem");
        Spawn(Host.Prefab<MoveAvatar>("Scenes/Main/Avatar"), "Avatar");

        HelpBook book = Host.Child<HelpBook>(Host.Prefab<RectTransform>("Scenes/Main/Canvas"), "HelpBook");
        // Fill gave Tutorials an empty array because no length was passed for it, so the four
        // pages are set here. They are separate prefab assets, so the spawned HelpBook keeps
        // pointing at them, just as Unity's Instantiate keeps references that lead outside the
        // copied hierarchy.
        book.Tutorials = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            book.Tutorials[i] = Host.Prefab<RectTransform>("Prefabs/Tutorials/Page" + i).gameObject;
        }
        // The canvas asset is HelpBook's parent, so spawning it copies the HelpBook as well.
        Spawn(book.transform.parent, "Canvas");
        UIManager.Instance.OpenUI(EnumUIType.MainUI);
    }

    static void Spawn(Component prefab, string name) {
        // Unity's Instantiate names a copy "Name(Clone)". Renaming it lets typed paths start with
        // the plain name.
        Object.Instantiate(prefab.gameObject).name = name;
    }

    /// <summary>
    /// Moves the named children of root under root's child parentName.
    /// </summary>
    static Transform Move(Component root, string parentName, params string[] names) {
        // Unity's Transform.Find looks only at direct children unless the name holds a slash, so
        // each named child must still sit directly under root. A missing child name gives null,
        // and SetParent then throws.
        Transform parent = root.transform.Find(parentName);
        foreach (string name in names) {
            root.transform.Find(name).SetParent(parent);
        }
        return parent;
    }

    static void Hide(Component root, params string[] names) {
        foreach (string name in names) {
            // This runs on the prefab, so every copy starts with these objects inactive.
            root.transform.Find(name).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets a serialized private field, as the inspector does.
    /// </summary>
    static void Set(object target, string field, object value) {
        // Type.GetField with these flags does not return private fields declared in a base class,
        // so the field must be declared on target's own type. A missing field gives null, and
        // SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static void MakePrefabs() {
        // Blank placeholders for missing art and for the screens whose scripts are not in this code.
        foreach (string pet in UtilPath.PetNames) {
            Host.Prefab<Transform>("Prefabs/Pets/" + pet);
        }
        Host.Prefab<Transform>("Prefabs/MapItem/LureMapObj");
        Host.Prefab<RectTransform>("Prefabs/Views/ChangeName");
        // An enum value turns into its member name here, so the paths read like
        // "Prefabs/UI/ShopUI".
        foreach (EnumUIType type in new[] { EnumUIType.BuyGoldUI, EnumUIType.CharacterUI, EnumUIType.ShopUI, EnumUIType.BallUI }) {
            Host.Prefab<RectTransform>("Prefabs/UI/" + type);
        }
        Host.Prefab<MapObjectComponent>("Prefabs/MapItem/Npc");
        Host.Prefab<CharecterChangeCloth>("Prefabs/Role/Role0");
        Host.Prefab<CharecterChangeCloth>("Prefabs/Role/Role1");
        Host.Prefab<Text>("Prefabs/UI/LabelWarning");

        // Each Button child is built with its own "Text" child, so the box's buttons carry labels.
        RectTransform box = Host.Prefab<RectTransform>("Prefabs/UI/MessageBox");
        Host.Child<Text>(box, "Title");
        Host.Child<Text>(box, "Content");
        Host.Child<Button>(box, "OkBtn");
        Host.Child<Button>(box, "CancelBtn");

        MakeMainUI();
        Host.Prefab<GetRewardsPerHour>("Prefabs/UI/GiftUI");

        // Each pair gives an array field its length. Fill builds that many children named after
        // the field, MonsLevel_0 to MonsLevel_2, and the lengths also apply to the children filled
        // below it.
        RankingPlayerData row = Host.Prefab<RankingPlayerData>("Prefabs/UI/RankingRow", ("MonsLevel", 3), ("Pets", 3));
        // This Button is added after building, so it gets no "Text" child and no filling, unlike
        // one made through Prefab or Child.
        row.gameObject.AddComponent<Button>();
        RankingListUI ranking = Host.Prefab<RankingListUI>("Prefabs/UI/RankingListUI", ("MonsLevel", 3), ("Pets", 3));
        // The row is its own asset, outside the ranking hierarchy, so copies of the ranking view
        // keep this reference to the shared row prefab.
        ranking.PlayerDataPrefab = row.gameObject;
        ranking.PlayerData.gameObject.AddComponent<Button>();

        Host.Prefab<PetICell>("Prefabs/UI/PetICell");
        MakeFightUI();
        MakeArenaUI();
    }

    static void MakeMainUI() {
        MainUIView main = Host.Prefab<MainUIView>("Prefabs/UI/MainUI");
        foreach (string name in new[] { "GetRewardBtn", "FightBtn", "BlureBtn", "BallBtn", "AdsPlayBtn", "CharacterBtn" }) {
            Host.Child<Button>(main, name);
        }
        Host.Child<Toggle>(main, "BootBtn");
        // The handle sits under a JoyStick child and gets the tag "Joystick". The tag is set on
        // the prefab so copies keep it.
        Host.Child<FixedJoyStickHandler>(Host.Child<RectTransform>(main, "JoyStick"), "Handle").gameObject.tag = "Joystick";

        TaskMapManager map = Host.Prefab<TaskMapManager>("Prefabs/TaskMap");
        // DataLoader lies inside the map's hierarchy, so a copy of the map points at its own
        // DataLoader, while the TaskMapItem prefab below stays shared.
        map.MapItemParentTrans = map.DataLoader.transform;
        map.DataLoader.TaskMapItemPrefab = Host.Prefab<TaskMapItem>("Prefabs/Task/TaskMapItem").gameObject;
        TaskCameraMovement camera = Host.Child<TaskCameraMovement>(map, "TaskCamera");
        // The map's vertical scroll view: the container slides from 0 down to -4068 (the glide's cap); the camera follows.
        ScrollRect scroll = camera.canvasGroup.gameObject.AddComponent<ScrollRect>();
        scroll.content = camera.container;
        // The content is the view's height plus 4068, so the scroll range is exactly 4068. With a
        // view 600 high, the container is 4668 high.
        camera.container.sizeDelta = new Vector2(100, scroll.GetComponent<RectTransform>().sizeDelta.y + 4068);
        // A persistent listener, unlike one added at run time, is carried into copies and bound to
        // the copy's own camera.
        Host.AddPersistentListener(scroll.onValueChanged, camera.CameraPosUpdate);
        Host.Child<TaskMapQuit>(map, "Quit");
        main.TaskMapPrefab = map.gameObject;
    }

    static void MakeFightUI() {
        FightUIView fight = Host.Prefab<FightUIView>("Prefabs/UI/FightUI");
        // Fill created each field's object directly under FightUI, and these moves group them into
        // panels. Inner groups are built before they are moved (TaskWin before TaskRewardsGo, both
        // reward groups before ResultPanel), because Find without a slash only sees the view's
        // direct children.
        Move(fight, "MainPanel", "PlayerPetsLayout", "EnemyPetsLayout", "PlayerLevelLabel", "EnemyLevelLabel", "Playercups",
            "Enemycups", "PlayerName", "EnemyName", "EnemyCupImg", "SurrenderBtn", "ExplainBtn", "FightBtn");
        Move(fight, "NormalRewardsGo", "ExpRewardsLabel", "GoldCupsRewardsLabel", "ExpBookRewardsLabel");
        Move(fight, "TaskWin", "TaskCoin", "TaskBall", "TaskCandy");
        Move(fight, "TaskRewardsGo", "TaskWin", "TaskLose");
        Move(fight, "arenaRewardsGameObjects", "arenaExpRewards");
        Move(fight, "ResultPanel", "ResultTitle", "ResultInfo", "NormalRewardsGo", "TaskRewardsGo", "arenaRewardsGameObjects",
            "QuitBtn", "PlayerModelParentTrans");
        Move(fight, "Tips", "TaskTips", "TipOk");
        // The tip text is set on the prefab, so every copy starts with it.
        fight.TaskTips.text = "Win the fight to get the prize.";
        // Hiding comes after all the moves, so each panel hides its whole group at once.
        Hide(fight, "ResultPanel", "Tips");
    }

    static void MakeArenaUI() {
        // The lengths make Fill build children such as Team1_0 to Team1_2, BattleTeamImages_0 to
        // BattleTeamImages_8 and StarsArray_0 to StarsArray_7, which the moves below address by
        // name.
        ArenaUIView arena = Host.Prefab<ArenaUIView>("Prefabs/UI/ArenaUI", ("Team1", 3), ("Team2", 3), ("Team3", 3),
            ("BattleTeamImages", 9), ("StarsArray", 8), ("FightUITeamFrames", 3));
        Move(arena, "MainPanel", "Team1_0", "Team1_1", "Team1_2", "Team2_0", "Team2_1", "Team2_2", "Team3_0", "Team3_1",
            "Team3_2", "EnterFightBtn", "ChoosePetPanel", "ChoosePetAnimator");
        // This uses a slash path, so it must follow the move of ChoosePetPanel into MainPanel
        // above.
        Move(arena, "MainPanel/ChoosePetPanel", "BagScrollView");
        Transform fightPanel = Move(arena, "FightPanel", "RequestFightBtn", "FightUITeamFrames_0", "FightUITeamFrames_1",
            "FightUITeamFrames_2");
        for (int i = 0; i < 9; i++) {
            Move(arena, "FightPanel", "BattleTeamImages_" + i);
        }
        for (int i = 1; i <= 3; i++) {
            // Builds Team1Collider to Team3Collider under FightPanel and gives each its private
            // ButtonIdx, 1 to 3. An int field is copied by value into every spawned copy.
            Set(Host.Child<Collider2DButton>(fightPanel, "Team" + i + "Collider"), "ButtonIdx", i);
        }
        for (int i = 0; i < 8; i++) {
            Move(arena, "NormalLevelGo", "StarsArray_" + i);
        }
        Move(arena, "NormalLevelGo", "NormalLabel");
        Move(arena, "LegendLevelGo", "LegendBannerRankLabel", "LegendBannerStarsLabel");
        Move(arena, "RankListpanel", "ArenaRankScrollController");
        Move(arena, "ArenaShopPanel", "ShopScrollController", "arenaShopSilver", "arenaShopGold");
        // Move returns waitingPanel, whose moved waitingDots label starts as a single dot.
        Move(arena, "waitingPanel", "waitingDots").Find("waitingDots").GetComponent<Text>().text = ".";
        Move(arena, "RewardPanel", "rewardGoldPrize", "rewardSilverPrize", "rewardLengendMonsterNum", "RewardPanelOkBtn",
            "ReciveRewardButton");
        Move(arena, "HelpPanel", "CloseHelpUIButton");
        Move(arena, "rewardsExplainPanel", "closeBoxHelpButton");
        // MainPanel, NormalLevelGo, LegendLevelGo and waitingPanel stay visible. The panels listed
        // here start hidden in every copy.
        Hide(arena, "rewardsExplainPanel", "HelpPanel", "RewardPanel", "FightPanel", "RankListpanel", "ArenaShopPanel");
        GameObject cell = Host.Prefab<Button>("Prefabs/UI/ArenaCell").gameObject;
        foreach (string list in new[] { "MainPanel/ChoosePetPanel/BagScrollView", "RankListpanel/ArenaRankScrollController",
            "ArenaShopPanel/ShopScrollController" }) {
            // The three scroll controllers share one ArenaCell prefab, a Button with its own Text
            // child.
            arena.transform.Find(list).GetComponent<ScrollableAreaController>().CellPrefab = cell;
        }
    }
}
