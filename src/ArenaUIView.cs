/*
 * Drives the arena screen. Start turns the player's saved nine-slot battle team from monster ids
 * into positions in the bag list, wires the buttons, and shows the team-building main panel or the
 * fight panel depending on whether every slot is filled. Slots are edited through HandleTeamPet
 * followed by the public OnBagCellClick. Entering a fight converts positions back to ids and sends
 * them through NetManager. The GameManger events UserOnArenaSetBattleTeam and
 * UserOnArenaRequestFight bring the replies back to switch panels or open the fight UI. The arena
 * star count becomes a level plus a row of stars, animated from the previous count to the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxsaLin;
using UnityEngine.UI;
using System;
using Beltera;
using DG.Tweening;

public class ArenaUIView : BaseUI {
    /// <summary>
    /// Normal while building the team, ReadyFight once the fight panel is shown, ChoosePet while
    /// the pet picker is open; HandleTeamPet uses ChoosePet to block a second slot edit.
    /// </summary>
    enum ArenaState : byte {
        Normal,
        ReadyFight,
        ChoosePet,
        Fight,
    }
    [SerializeField]
    Button ArenaBtn;
    [SerializeField]
    Button SpecialShopBtn;
    [SerializeField]
    Button WeekRankingListBtn;
    [SerializeField]
    Button EnterFightBtn;
    [SerializeField]
    Button CloseBtn;
    [SerializeField]
    Button HelpBtn;

    [SerializeField]
    GameObject FightPanel;
    [SerializeField]
    GameObject MainPanel;

    /// <summary>
    /// Three teams of perTeamCells buttons; slot k of team t is stored at teamArray[3*(t-1)+k].
    /// </summary>
    [SerializeField]
    Button[] Team1;
    [SerializeField]
    Button[] Team2;
    [SerializeField]
    Button[] Team3;

    [SerializeField]
    Button RequestFightBtn;

    [SerializeField]
    Animator ChoosePetAnimator;

    [SerializeField]
    Text RestTimeLabel;

    [SerializeField]
    ScrollableAreaController BagScrollView;

    [SerializeField]
    GameObject NormalLevelGo;
    [SerializeField]
    GameObject LegendLevelGo;

    [SerializeField]
    Image[] BattleTeamImages;
    [SerializeField]
    GameObject[] StarsArray;
    [SerializeField]
    Text NormalLabel;

    [SerializeField]
    GameObject[] FightUITeamFrames;
    [SerializeField]
    GameObject BaseO1Go;
    [SerializeField]
    GameObject ChoosePetPanel;
    [SerializeField]
    GameObject RankListpanel;
    [SerializeField]
    Text TitleLabel;

    [SerializeField]
    GameObject ArenaShopPanel;
    [SerializeField]
    Text arenaShopSilver;
    [SerializeField]
    Text arenaShopGold;

    [SerializeField]
    GameObject waitingPanel;
    [SerializeField]
    Text waitingDots;

    [SerializeField]
    GameObject RewardPanel;
    [SerializeField]
    Button RewardButton;
    [SerializeField]
    Button ReciveRewardButton;


    [SerializeField]
    ScrollableAreaController ArenaRankScrollController;

    //--Reward Panel
    [SerializeField]
    Text rewardGoldPrize;
    [SerializeField]
    Text rewardSilverPrize;
    [SerializeField]
    Text rewardLengendMonsterNum;
    [SerializeField]
    Button RewardPanelOkBtn;

    [SerializeField]
    GameObject HelpPanel;
    [SerializeField]
    Button CloseHelpUIButton;


    [SerializeField]
    Text[] rewardsViewsSilverMedal;
    [SerializeField]
    Text[] rewardsViewsGoldMedal;

    [SerializeField]
    GameObject rewardsExplainPanel;
    [SerializeField]
    Button boxHelpButton;
    [SerializeField]
    Button closeBoxHelpButton;

    [SerializeField]
    Text LegendBannerRankLabel;
    [SerializeField]
    Text LegendBannerStarsLabel;

    [SerializeField]
    ScrollableAreaController ShopScrollController;


    /// <summary>
    /// Width of each team's block in teamArray, so team t occupies indices 3*(t-1) through
    /// 3*(t-1)+2.
    /// </summary>
    int perTeamCells = 3;
    /// <summary>
    /// Seconds until the reward period ends; Start replaces this one-day default before
    /// CountRestTime reads it.
    /// </summary>
    int restTime = 60 * 60 * 24;

    /// <summary>
    /// 1-based team currently being edited; -1 until a slot is first clicked, which makes
    /// IsSelected return false.
    /// </summary>
    int curSelectedTeamIdx = -1;
    ArenaState curState;
    int curSelectedTeamSubIdx=0;
    int totalStars = 0;

    /// <summary>
    /// Stars per displayed level row; used when the count is an exact multiple of mod, so a full
    /// row shows instead of an empty one.
    /// </summary>
    int maxUIStars = 8;
    /// <summary>
    /// Above this star total the legend banner with rank replaces the level and star row.
    /// </summary>
    int maxOriginStars = 80;
    int mod = 8;
    int startLevel = 1;
    /// <summary>
    /// Number of stars lit for the current level; initialStarShow is the count shown before the
    /// latest update and is where the animation starts.
    /// </summary>
    int starShow = 0;
    int level = 0;
    int initialStarShow = 0;


    /// <summary>
    /// 1-based team handed to the fight UI when a fight opens; defaults to team 1.
    /// </summary>
    int FightUISelectedTeam=1;

    /// <summary>
    /// Nine slots holding bag positions (indices into petKeys), not monster ids; -1 marks an empty
    /// slot.
    /// </summary>
    int[] teamArray;
    /// <summary>
    /// Maps a monster id to its position in petKeys, the inverse used by GetIndexByID.
    /// </summary>
    Dictionary<int, int> petsDics;
    List<int> petKeys;

    /// <summary>
    /// The rank list is built once, and only after GameManger has entries; while it stays false the
    /// build is retried on each visit.
    /// </summary>
    bool hasInitialed = false;
    bool hasInitializedShopView = false;

    Coroutine waitingRoutine;
    Coroutine starShowRoutine;

    void Start() {

        //Rest Time
        float countTime = Time.time - GameManger.Instance.ArenaRewardLastRequestTime;
        restTime = (int)(GameManger.Instance.ArenaRewardRestTime - countTime);

        // Nine slots are three teams times perTeamCells; this must equal the player's TeamMonArray
        // length, checked below.
        teamArray = new int[9];
        for (int i = 0; i < teamArray.Length; i++) {
            teamArray[i] = -1;
        }

        var player = GameManger.Instance.ThePlayer;

        // On a length mismatch Start returns before any listener is wired or any panel is chosen.
        if (player.TeamMonArray.Length != teamArray.Length) {
            Debug.Log("Error !!!");
            return;
        }
        petsDics = new Dictionary<int, int>();
        petsDics.Clear();
        petKeys = new List<int>();
        petKeys.Clear();
        // The order of these keys defines the bag positions; the loop below inverts it into
        // petsDics.
        petKeys = new List<int>(GameManger.Instance.UserMonsters.Keys);
        for (int i = 0; i < petKeys.Count; i++) {
            petsDics.Add(petKeys[i], i);
        }

        int key = 0;
        if (player != null) {
            // Saved monster ids become bag positions; an id not found in petsDics leaves its slot
            // at -1, so the team counts as incomplete.
            for (int i = 0; i < player.TeamMonArray.Length; i++) {
                key = player.TeamMonArray[i];
                if (key != -1) {
                    if (petsDics.ContainsKey(key)) {
                        teamArray[i] = GetIndexByID(key);
                    } else {
                    }
                }
            }
        }

        SpecialShopBtn.onClick.AddListener(ShowArenaShop);

        // Only a fully filled team is sent; positions are turned back into monster ids, and the
        // waiting panel stays up until UserOnArenaSetBattleTeam answers or the 15-second timeout
        // hides it.
        EnterFightBtn.onClick.AddListener(() => {
            if (!CheckAllTeamsIsFull()) {
                DDOLSingleton<WarningWindowManager>.Instance.ShowMesasgeBox(new WarningMessage(WarningMessage.MessageEnumType.BlueWarning, "Sorry", "Fill All Your Batlle Team First!", "Fine", string.Empty), null, null);
            } else {

                ShowWaiting();
                List<int> sentTeamArr = new List<int>();
                for (int i = 0; i < teamArray.Length; i++) {
                    sentTeamArr.Add(GetIdByIndex(teamArray[i]));
                }
                NetManager.Instance.SetArenaBattleTeam(sentTeamArr.ToArray());
            }
        });

        WeekRankingListBtn.onClick.AddListener(() => {
            ShowTopRankPanel();
        });

        CloseBtn.onClick.AddListener(() => {
            IxsaLin.Singleton<UIManager>.Instance.CloseUI(GetUIType());
        });

        ArenaBtn.onClick.AddListener(() => {
            if (CheckAllTeamsIsFull()) {
                ShowArenaFightPanel();
            } else {
                ShowArenaMainPanel();
            }
        });

        for (int i = 0; i < Team1.Length; i++) {
            // Copying the loop variable gives each listener its own slot index; capturing i
            // directly would hand every button the final loop value.
            int idx = i;
            Team1[i].onClick.AddListener(() => {
                HandleTeamPet(1, idx);
            });
        }
        for (int i = 0; i < Team2.Length; i++) {
            int idx = i;
            Team2[i].onClick.AddListener(() => {
                HandleTeamPet(2, idx);
            });
        }
        for (int i = 0; i < Team3.Length; i++) {
            int idx = i;
            Team3[i].onClick.AddListener(() => {
                HandleTeamPet(3, idx);
            });
        }

        // If InitUI starts the star animation, that coroutine waits 0.5 s before reading starShow,
        // so the values computed further down in Start are in place when it draws.
        InitUI();


        arenaShopSilver.text = player.arenaSilver.ToString();
        arenaShopGold.text = player.arenaGold.ToString();
        totalStars = player.arenaStars;


        if (totalStars > maxOriginStars) {
            NormalLevelGo.SetActive(false);
            LegendLevelGo.SetActive(true);
            LegendBannerRankLabel.text = player.arena_rank.ToString();
            LegendBannerStarsLabel.text = player.arenaStars.ToString();
        } else {
            NormalLevelGo.SetActive(true);
            LegendLevelGo.SetActive(false);
            for (int i = 0; i < StarsArray.Length; i++) {
                StarsArray[i].SetActive(false);
            }

            // With 17 stars: level = 17/8+1 = 3 and starShow = 1. With 16: starShow is 0, so it
            // becomes 8 and level drops to 2, showing a full row. With 0 stars the level is 1 and
            // no star is lit.
            level = totalStars / mod + startLevel;
            starShow = totalStars % mod;
            if (starShow == 0 && totalStars > 0) {
                starShow = maxUIStars;
                level--;
            }
            NormalLabel.text = level.ToString();
        }

        // Starting from zero makes the first animation grow stars from none up to starShow.
        initialStarShow = 0;


        waitingPanel.SetActive(false);

        RequestFightBtn.onClick.AddListener(RequestFight);

        RewardButton.onClick.AddListener(ShowRewardUI);
        ReciveRewardButton.onClick.AddListener(ReciveRewardFunc);
        SetArenaReward();

        RewardPanelOkBtn.onClick.AddListener(OnRewardPanelOkBtnClick);

        GameManger.Instance.UserOnArenaRequestFight += OnRequestFightRecive;

        HelpBtn.onClick.AddListener(() => {
            HelpPanel.SetActive(true);
        });
        CloseHelpUIButton.onClick.AddListener(() => {
            HelpPanel.SetActive(false);
        });
        boxHelpButton.onClick.AddListener(() => {
            rewardsExplainPanel.SetActive(true);
        });
        closeBoxHelpButton.onClick.AddListener(() => {
            rewardsExplainPanel.SetActive(false);
        });

        // All stars start hidden so the delayed animation reveals them.
        for (int i = 0; i < StarsArray.Length; i++) {
            StarsArray[i].SetActive(false);
        }
    }

    /// <summary>
    /// Removing UserOnArenaSetBattleTeam is harmless when InitUI never added it, because removing a
    /// delegate that was not subscribed leaves the event unchanged.
    /// </summary>
    void OnDestroy() {
        // GameManger outlives this view, so its handlers go with it.
        GameManger.Instance.UserOnArenaRequestFight -= OnRequestFightRecive;
        GameManger.Instance.UserOnArenaSetBattleTeam -= UserOnArenaSetBattleTeam;
    }

    /// <summary>
    /// The collect request is sent only when some prize is positive; otherwise this handler sends
    /// nothing.
    /// </summary>
    void OnRewardPanelOkBtnClick() {
        Player player = GameManger.Instance.ThePlayer;
        if (player.arena_prize_gold > 0 || player.arena_prize_silver > 0 || player.arena_prize_mon > 0) {
            NetManager.Instance.CollectArenaRewards();
        } 
    }

    void ReciveRewardFunc() {
        RewardPanel.SetActive(false);
    }

    /// <summary>
    /// The waiting panel stays until OnRequestFightRecive runs or the 15-second timeout hides it.
    /// </summary>
    void RequestFight() {
        ShowWaiting();
        IxsaLin.Singleton<NetManager>.Instance.ArenaFightUI();
    }

    /// <summary>
    /// An npcid of -1 only closes the waiting panel; any other value opens the fight UI with the
    /// team chosen on the fight panel.
    /// </summary>
    void OnRequestFightRecive(int npcid) {
        HideWaiting();
        if (npcid != -1) {
            IxsaLin.Singleton<UIManager>.Instance.OpenUI(EnumUIType.FightUI, npcid, FightUISelectedTeam, true);
        }
    }

    /// <summary>
    /// Stopping any running dot routine first keeps exactly one coroutine driving the label.
    /// </summary>
    void ShowWaiting() {
        waitingPanel.SetActive(true);
        if (waitingRoutine != null) {
            StopCoroutine(waitingRoutine);
        }
        waitingRoutine = StartCoroutine(WaitingCoroutine());
    }

    void HideWaiting() {
        if (waitingRoutine != null) {
            StopCoroutine(waitingRoutine);
            waitingRoutine = null;
        }
        waitingPanel.SetActive(false);
    }

    /// <summary>
    /// Cycles the dots once a second, and a label holding other text stays unchanged; after 15
    /// ticks it hides the panel itself so the wait cannot last forever.
    /// </summary>
    IEnumerator WaitingCoroutine() {
        int seconds = 0;

        while (true) {
            if (waitingDots.text == "...") {
                waitingDots.text = ".";
            } else if (waitingDots.text == ".") {
                waitingDots.text = "..";
            } else if (waitingDots.text == "..") {
                waitingDots.text = "...";
            }
            yield return new WaitForSeconds(1f);
            seconds++;
            if (seconds >= 15) {
                HideWaiting();
                yield break;
            }
        }
    }

    public void SelectFightPanelTeam(int idx) {
        SetFightUITeam(idx);
    }

    /// <summary>
    /// The value is stored before the check, so an idx below 1 is kept while the frames are left as
    /// they were; idx 2 lights the frame at array index 1.
    /// </summary>
    void SetFightUITeam(int idx) {
        FightUISelectedTeam = idx;
        if (idx < 1) {
            Debug.Log("Error!");
            return;
        }
        for (int i = 0; i < FightUITeamFrames.Length; i++) {
            FightUITeamFrames[i].SetActive(false);
        }
        FightUITeamFrames[idx - 1].SetActive(true);
    }

    /// <summary>
    /// Players above the legend threshold have no star row, so nothing animates.
    /// </summary>
    void ShowLevelAnimation() {
        if (totalStars > maxOriginStars) {
            return;
        }

        if (starShowRoutine != null) {
            StopCoroutine(starShowRoutine);
        }
        starShowRoutine = StartCoroutine(DoStarShowAnimation());
    }

    /// <summary>
    /// Grows stars from initialStarShow up to starShow, or lights initialStarShow stars and shrinks
    /// them down to starShow. For example 3→5 grows stars 3 and 4, while 6→2 shrinks and hides
    /// stars 5, 4, 3 and 2. Equal counts take the second branch and only light the stars.
    /// </summary>
    IEnumerator DoStarShowAnimation() {
        float duration = 0.15f;
        yield return new WaitForSeconds(0.5f);

        if (initialStarShow < starShow) {
            for (int i = initialStarShow; i < starShow; i++) {
                StarsArray[i].SetActive(true);

                StarsArray[i].transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                // Waiting a frame lets the small scale take effect before the DOTween scale-up
                // begins.
                yield return new WaitForEndOfFrame();
                StarsArray[i].transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), duration);
                yield return new WaitForSeconds(duration);
            }

        } else {
            for (int i = 0; i < initialStarShow; i++) {
                StarsArray[i].gameObject.SetActive(true);
            }
            yield return new WaitForEndOfFrame();
            for (int i = initialStarShow - 1; i > starShow - 1; i--) {
                StarsArray[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                yield return new WaitForEndOfFrame();
                StarsArray[i].transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), duration);
                yield return new WaitForSeconds(duration);
                StarsArray[i].gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// The label refreshes every 10 s and restTime drops by 10 to match, until it goes negative.
    /// For example 90061 seconds shows 1d 1h 1m.
    /// </summary>
    IEnumerator CountRestTime() {
        while (restTime >= 0) {
            int oneDayTotalSeconds = 3600 * 24;
            int oneHourTotalSeconds = 3600;
            int day = restTime / oneDayTotalSeconds;
            int hour = (restTime % oneDayTotalSeconds) / oneHourTotalSeconds;
            int minutes = (restTime % oneDayTotalSeconds) % oneHourTotalSeconds / 60;
            RestTimeLabel.text = "Rest Time: <color=#4BFFFFFF>" + day + "d " + hour + "h " + minutes + "m </color>";
            restTime -= 10;
            yield return new WaitForSeconds(10f);
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// A full team goes straight to the fight panel. Otherwise the main panel opens, the view
    /// subscribes for the team confirmation and the bag is filled from petKeys. The countdown
    /// starts in both cases.
    /// </summary>
    void InitUI() {
        if (CheckAllTeamsIsFull()) {
            InitFightUIData();
            ShowArenaFightPanel();
        } else {
            ShowArenaMainPanel();
            GameManger.Instance.UserOnArenaSetBattleTeam += UserOnArenaSetBattleTeam;
            if (BagScrollView != null) {
                BagScrollView.InitScrollData(petKeys);
            }
        }
        StartCoroutine(CountRestTime());
    }

    /// <summary>
    /// The state argument is ignored, so any reply switches to the fight panel.
    /// </summary>
    void UserOnArenaSetBattleTeam(int state) {
        InitFightUIData();
        ShowArenaFightPanel();
        HideWaiting();
    }


    /// <summary>
    /// Sprites come from the player's TeamMonArray ids looked up in UserMonsters, not from the
    /// local teamArray.
    /// </summary>
    void InitFightUIData() {
        var player = GameManger.Instance.ThePlayer;

        var team = player.TeamMonArray;
        for (int i = 0; i < BattleTeamImages.Length; i++) {
            if (team[i] == -1) {
                Debug.Log("Error!!!");
            }
            BattleTeamImages[i].sprite = IxsaLin.Singleton<UIManager>.Instance.LoadPetSprite(GameManger.Instance.UserMonsters[team[i]].mid);
        }
    }

    void ShowArenaMainPanel() {
        TitleLabel.text = "Ladder Tournament";
        HideAllPanel();
        MainPanel.SetActive(true);
        BaseO1Go.SetActive(true);
        ChoosePetPanel.SetActive(true);
        curState = ArenaState.Normal;
    }

    void ShowArenaFightPanel() {
        TitleLabel.text = "Ladder Tournament";
        HideAllPanel();
        FightPanel.SetActive(true);
        BaseO1Go.SetActive(true);
        curState = ArenaState.ReadyFight;

        ShowLevelAnimation();
    }

    void ShowTopRankPanel() {
        TitleLabel.text = "Legend Rank";
        HideAllPanel();
        RankListpanel.SetActive(true);

        if (!hasInitialed) {
            if (GameManger.Instance.ArenaRankList.Count > 0) {
                hasInitialed = true;
                ArenaRankScrollController.InitialArenaTopRank();
            }
        }
    }



    /// <summary>
    /// Each Show method calls this first, so only the panel it then enables is visible.
    /// </summary>
    void HideAllPanel() {
        MainPanel.SetActive(false);
        FightPanel.SetActive(false);
        BaseO1Go.SetActive(false);
        RankListpanel.SetActive(false);
        ArenaShopPanel.SetActive(false);
        RewardPanel.SetActive(false);

        HelpPanel.SetActive(false);
    }

    void ShowHelpPanel() {
        HelpPanel.SetActive(true);
    }

    void ShowArenaShop() {

        TitleLabel.text = "Prizes Store";
        

        HideAllPanel();
        ArenaShopPanel.SetActive(true);

        if (!hasInitializedShopView) {
            if (GameManger.Instance.shopLists.Count > 0) {
                ShopScrollController.InitialArenaShopData();
                hasInitializedShopView = true;
            }
        }
    }

    /// <summary>
    /// Turns a bag position into a monster id; a position at or past petKeys.Count gives -1.
    /// </summary>
    int GetIdByIndex(int index) {
        if (index < petKeys.Count) {
            return petKeys[index];
        }
        return -1;
    }

    /// <summary>
    /// Turns a monster id into its bag position; an id not in the bag gives -1.
    /// </summary>
    int GetIndexByID(int mapId) {
        if (petsDics.ContainsKey(mapId)) {
            return petsDics[mapId];
        }
        return -1;
    }

    void ShowRewardUI() {
        SetArenaReward();
        RewardPanel.SetActive(true);
    }

    /// <summary>
    /// Ignored while the picker is already open, so only one slot is edited at a time. Otherwise it
    /// remembers the team and slot, opens the picker and refreshes the bag so IsSelected can mark
    /// that team's members.
    /// </summary>
    void HandleTeamPet(int teamIdx, int subIdx) {
        if (curState == ArenaState.ChoosePet) {
            Debug.Log("The Oprations is Invalid : In Choose Pet State!");
            return;
        }

        Debug.Log("In Choose Pet State!");
        curState = ArenaState.ChoosePet;
        curSelectedTeamIdx = teamIdx;
        curSelectedTeamSubIdx = subIdx;
        ChoosePetAnimator.SetTrigger("Enter");
        BagScrollView.Refresh();
    }

    /// <summary>
    /// The index is a bag position. It sets the slot sprite and stores the position at
    /// 3*(team-1)+slot, so team 2 slot 1 lands at index 4; then the picker closes and the state
    /// returns to Normal.
    /// </summary>
    public void OnBagCellClick(int index) {
        int monId = GameManger.Instance.UserMonsters[GetIdByIndex(index)].mid;
        if (curSelectedTeamIdx == 1) {
            Team1[curSelectedTeamSubIdx].image.sprite = IxsaLin.Singleton<UIManager>.Instance.LoadPetSprite(monId);
        } else if (curSelectedTeamIdx == 2) {
            Team2[curSelectedTeamSubIdx].image.sprite = IxsaLin.Singleton<UIManager>.Instance.LoadPetSprite(monId);
        } else if (curSelectedTeamIdx == 3) {
            Team3[curSelectedTeamSubIdx].image.sprite = IxsaLin.Singleton<UIManager>.Instance.LoadPetSprite(monId);
        }

        teamArray[perTeamCells * (curSelectedTeamIdx - 1) + curSelectedTeamSubIdx] = index;

        ChoosePetAnimator.SetTrigger("Exit");
        curState = ArenaState.Normal;
        BagScrollView.Refresh();
    }

    /// <summary>
    /// Only the three slots of the team being edited are searched, so a monster placed in another
    /// team is not reported.
    /// </summary>
    public bool IsSelected(int index) {
        if (curSelectedTeamIdx == -1) {
            return false;
        }

        int currIdx = (curSelectedTeamIdx - 1) * perTeamCells;

        for (int i = currIdx; i < currIdx + perTeamCells; i++) {
            if (teamArray[i] == index) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The 1-based team number is decremented to reach its block; team 3 checks indices 6 to 8.
    /// </summary>
    bool CheckTeamIsFull(int teamIdx) {
        teamIdx--;
        bool isFull = true;
        for (int i = 0; i < perTeamCells; i++) {
            if (teamArray[teamIdx * perTeamCells + i] == -1) {
                isFull = false;
                break;
            }
        }
        return isFull;
    }

    bool CheckAllTeamsIsFull() {
        bool isFull = true;
        for (int i = 0; i < teamArray.Length; i++) {
            if (teamArray[i] == -1) {
                isFull = false;
                break;
            }
        }
        return isFull;
    }

    /// <summary>
    /// The legend monster count shows 1 for any positive prize and 0 otherwise; the OK button reads
    /// Recieve when anything is collectable and Close otherwise.
    /// </summary>
    void SetArenaReward() {
        Player player = GameManger.Instance.ThePlayer;
        rewardGoldPrize.text = player.arena_prize_gold.ToString();
        rewardSilverPrize.text = player.arena_prize_silver.ToString();
        if (player.arena_prize_mon > 0) {
            rewardLengendMonsterNum.text = "1";
        } else {
            rewardLengendMonsterNum.text = "0";
        }

        if (player.arena_prize_gold > 0 || player.arena_prize_mon > 0 || player.arena_prize_silver > 0) {
            RewardPanelOkBtn.transform.GetChild(0).GetComponent<Text>().text = "Recieve";
        } else {
            RewardPanelOkBtn.transform.GetChild(0).GetComponent<Text>().text = "Close";
        }

    }

    /// <summary>
    /// UpdateFightData saves the old star count as initialStarShow before recomputing, so
    /// ShowLevelAnimation then runs from the old count to the new one.
    /// </summary>
    public override void UpdateUserDataLabels() {
        base.UpdateUserDataLabels();

        UpdateFightData();
        var player = GameManger.Instance.ThePlayer;
        arenaShopSilver.text = player.arenaSilver.ToString();
        arenaShopGold.text = player.arenaGold.ToString();

        totalStars = player.arenaStars;
        ShowLevelAnimation();
    }

    void UpdateFightData() {
        var player = GameManger.Instance.ThePlayer;
        totalStars = player.arenaStars;

        // The previous starShow becomes the start point. When it was 0 it takes the new value, so
        // the stars light at once with nothing to grow.
        initialStarShow = starShow;

        if (totalStars > maxOriginStars) {
            NormalLevelGo.SetActive(false);
            LegendLevelGo.SetActive(true);
            LegendBannerRankLabel.text = player.arena_rank.ToString();
            LegendBannerStarsLabel.text = player.arenaStars.ToString();
        } else {
            NormalLevelGo.SetActive(true);
            LegendLevelGo.SetActive(false);
            for (int i = 0; i < StarsArray.Length; i++) {
                StarsArray[i].SetActive(false);
            }

            level = totalStars / mod + startLevel;
            starShow = totalStars % mod;
            if (starShow == 0 && totalStars > 0) {
                starShow = maxUIStars;
                level--;
            }

            if (initialStarShow == 0) {
                initialStarShow = starShow;
            }

            // The old count is lit before the animation shrinks or grows it. For example going
            // from 5 stars to 17 total (level 3, starShow 1) lights 5 stars, then the animation
            // shrinks stars 4 through 1.
            for (int i = 0; i < initialStarShow; i++) {
                StarsArray[i].SetActive(true);
            }

            NormalLabel.text = level.ToString();
        }
    }

    public override EnumUIType GetUIType() {
        return EnumUIType.ArenaUI;
    }
}
