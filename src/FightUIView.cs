/*
 * Runs one pet battle screen from setup to result. SetUI chooses the fight type from how many
 * parameters it gets. NPC and Arena fights call Init at once, while Player and Task fights show a
 * countdown and wait for a GameManger event that calls Init. Init builds three pet cells per side,
 * and the fight button then sends one request through NetManager. The server result arrives on
 * UserFightRecive, which plays the turns in FightDuration and then fills the result panel.
 * Surrender goes through a yes/no dialog to a flee request, and OnDestroy drops the opponent and
 * unsubscribes from events.
 */
using System.Collections.Generic;
using Localization;
using Beltera;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using IxsaLin;

public class FightUIView : BaseUI
{
    public SearchCountDown Countdown;
    public GameObject MainPanel;
    public HorizontalLayoutGroup PlayerPetsLayout;
    public HorizontalLayoutGroup EnemyPetsLayout;

    public Text PlayerLevelLabel;
    public Text EnemyLevelLabel;
    public Text Playercups;
    public Text Enemycups;
    public Text PlayerName;
    public Text EnemyName;
    public Image EnemyCupImg;

    public Button SurrenderBtn;
    public Button ExplainBtn;
    public Button FightBtn;

    public GameObject ResultPanel;
    public Text ResultTitle;
    public Text ResultInfo;
    public Text ExpRewardsLabel;
    public Text GoldCupsRewardsLabel;
    public Text ExpBookRewardsLabel;

    [SerializeField] Text arenaExpRewards;
    [SerializeField] GameObject arenaRewardsGameObjects;

    public Button QuitBtn;

    public Transform PlayerModelParentTrans;

    public GameObject NormalRewardsGo;
    public GameObject TaskRewardsGo;
    public GameObject TaskWin;
    public GameObject TaskLose;
    public Text TaskCoin;
    public Text TaskBall;
    public Text TaskCandy;
    public Text TaskTips;
    public GameObject Tips;
    public Button TipOk;

    /// <summary>
    /// Result from the server. FightDuration reads its turns, and ShowResults reads its win flag
    /// and prizes.
    /// </summary>
    private FightResult curResult;

    /// <summary>
    /// Level and cups captured in Start, before the fight, and shown for the player both then and
    /// again when InitPlayerData runs.
    /// </summary>
    private int OriginPlayerLevel;
    private int OriginCups;

    /// <summary>
    /// Cells of the pets still fighting. Index 0 is the pet currently fighting, and FightDuration
    /// removes a cell when its pet dies so the next one moves up.
    /// </summary>
    private List<PetICell> PlayerPets;
    private List<PetICell> enemyPets;
    /// <summary>
    /// Set once the turn animation has finished, so the fight button cannot start a second fight on
    /// this screen.
    /// </summary>
    private bool HaveFighted;
    /// <summary>
    /// True only between Init and the first press of the fight button.
    /// </summary>
    private bool canFight;

    /// <summary>
    /// False while FightDuration plays, which makes the fight and surrender buttons do nothing.
    /// </summary>
    private bool isValidOperation = true;

    /// <summary>
    /// MapNpc comes from the map object passed to SetUI in NPC fights, and VirtualNpc comes from
    /// the matched opponent id in Player fights. OnDestroy removes whichever one is set.
    /// </summary>
    private Npc MapNpc;
    private Npc VirtualNpc;

    /// <summary>
    /// Task level passed to SetUI, used for the enemy name label and as the key for the task prize.
    /// </summary>
    private int challegeLevel;

    public enum FightType
    {
        None = -1,
        NPC,
        Player,
        Task,
        Arena
    }
    /// <summary>
    /// Chosen in SetUI. While it is None, neither the fight button nor surrender sends anything.
    /// </summary>
    private FightType fightType = FightType.None;

    /// <summary>
    /// Arena opponent id and 1-based team number, both from SetUI. Each stays -1 until an arena
    /// fight is set up.
    /// </summary>
    private int selectedArenaTeam = -1;
    private int selectedArenaNpcID = -1;

    /// <summary>
    /// Captures the player's level and cups before the fight and subscribes to the three GameManger
    /// events that drive the screen. OnDestroy removes the same handlers.
    /// </summary>
    private void Start()
    {
        OriginPlayerLevel = GameManger.Instance.ThePlayer.level;
        OriginCups = GameManger.Instance.ThePlayer.cups;

        SurrenderBtn.onClick.AddListener(ShowWarning);
        ExplainBtn.onClick.AddListener(() =>
        {
            Tips.SetActive(true);
        });
        FightBtn.onClick.AddListener(FightButtonHandler);
        QuitBtn.onClick.AddListener(CloseUI);
        TipOk.onClick.AddListener(() =>
        {
            Tips.SetActive(false);
        });

        GameManger.Instance.UserRequestNpcRecived += UserRequestNpcRecived;
        GameManger.Instance.UserRequestTaskFightRecived += UserRequestTaskFightRecived;
        GameManger.Instance.UserFightRecive += OnUserFightRecive;

        SetPlayerInfo(OriginPlayerLevel, OriginCups, GameManger.Instance.ThePlayer.name);
    }

    /// <summary>
    /// Task fights wait for this event. A state of -1 skips Init, so the screen stays behind its
    /// countdown.
    /// </summary>
    void UserRequestTaskFightRecived(int state)
    {
        if (state != -1)
        {
            Init();
        }
    }

    /// <summary>
    /// Player fights wait for this event with the opponent's id, which is used as a key into
    /// MapNpcs. An id of -1 means no opponent, and nothing is set up.
    /// </summary>
    void UserRequestNpcRecived(int npcId)
    {
        if (npcId != -1)
        {
            VirtualNpc = GameManger.Instance.MapNpcs[npcId];
            Init();
        }
    }
    
    /// <summary>
    /// Sends one fight request only when no animation is running, no fight has been played and Init
    /// has run. canFight is cleared before the request, so further taps while waiting for the reply
    /// send nothing.
    /// </summary>
    void FightButtonHandler()
    {
        if (!isValidOperation)
        {
            return;
        }

        if (HaveFighted)
        {
            return;
        }

        if (!canFight)
        {
            return;
        }
        canFight = false;

        switch (fightType)
        {
            case FightType.Arena:
                NetManager.Instance.ArenaFight(selectedArenaNpcID, selectedArenaTeam);
                break;
            case FightType.NPC:
            case FightType.Player:
                // NPC fights have MapNpc set, while Player fights only have VirtualNpc.
                int npcid = (MapNpc == null) ? VirtualNpc.id : MapNpc.id;
                NetManager.Instance.FightNPC(npcid);
                break;
            case FightType.Task:
                // Requests the task one past the player's current task value.
                NetManager.Instance.FightTask(GameManger.Instance.ThePlayer.task + 1);
                break;
        }
    }

    /// <summary>
    /// Plays each turn of the result on the front pets. The player's pet attacks and the enemy
    /// takes damage, 0.55 s each. A turn whose winner is not 0 adds the enemy's counterattack and
    /// kills the player's front pet, while winner 0 kills the enemy's front pet. For winners 0, 1,
    /// 0, the first enemy dies, then the player's first pet, then the second enemy, taking 1.1 +
    /// 2.2 + 1.1 = 4.4 s.
    /// </summary>
    System.Collections.IEnumerator FightDuration()
    {
        isValidOperation = false;

        for (int i = 0; i < curResult.turns.Count; i++)
        {
            PlayerPets[0].DoAttack();
            yield return new WaitForSeconds(0.55f);

            enemyPets[0].DoDamage();
            yield return new WaitForSeconds(0.55f);

            if (curResult.turns[i].winner != 0)
            {
                enemyPets[0].DoAttack();
                yield return new WaitForSeconds(0.55f);

                PlayerPets[0].DoDamage();
                yield return new WaitForSeconds(0.55f);

                PlayerPets[0].Die();
                // Removing the dead cell makes the next pet index 0 for the following turn.
                PlayerPets.RemoveAt(0);
            }
            else
            {
                enemyPets[0].Die();
                enemyPets.RemoveAt(0);
            }
        }
        isValidOperation = true;

        HaveFighted = true;

        ShowResults();
    }

    /// <summary>
    /// Plays the win or loss sound, puts the player's model into the result panel and sets the
    /// title and message. It then shows only the reward group for the fight type, and after that
    /// the fight ad.
    /// </summary>
    void ShowResults()
    {
        if (curResult.isWin)
        {
            DDOLSingleton<UIAudioManager>.Instance.PlayUISound(UIAudioManager.UIAudioType.FightSucc, 0.15f);
        }
        else
        {
            DDOLSingleton<UIAudioManager>.Instance.PlayUISound(UIAudioManager.UIAudioType.FightFail, 0.15f);
        }

        //Load Model;
        string path = UtilPath.GetRolePath(GameManger.Instance.ThePlayer.model);
        GameObject roleModel = Resources.Load<GameObject>(path);
        GameObject roleObj = GameObject.Instantiate(roleModel);
        roleObj.transform.parent = PlayerModelParentTrans;
        roleObj.transform.localScale = new Vector3(20, 20, 20);
        roleObj.transform.localPosition = new Vector3(0f, 0f, -100);
        CharecterChangeCloth charChangeCloth = roleObj.GetComponent<CharecterChangeCloth>();
        charChangeCloth.SetCloth(GameManger.Instance.ThePlayer.model);
        UtilLayerTags.SetLayer(roleObj.transform, "UI");

        ResultPanel.SetActive(true);

        string tip = curResult.isWin ? LanguageService.Instance.GetLocalizeString("congratulations") + "!" : LanguageService.Instance.GetLocalizeString("sorry") + "!";
        ResultTitle.text = tip;

        ResultInfo.text = curResult.isWin ? LanguageService.Instance.GetLocalizeString("youWin") + "!" : LanguageService.Instance.GetLocalizeString("youLose") + "!";


        switch (fightType)
        {
            case FightType.Arena:
                NormalRewardsGo.SetActive(false);
                TaskRewardsGo.SetActive(false);
                arenaRewardsGameObjects.SetActive(true);
                // Arena results must be an ArenaFightResult. Only the earned arena experience is
                // shown, and the normal and task reward groups are hidden.
                int earnExp = (curResult as ArenaFightResult).earnExp;
                // Non-negative values get a plus sign and negative ones keep their minus, so 5
                // shows +5 and -3 shows -3.
                arenaExpRewards.text = earnExp >=0 ? ("+" + earnExp) : earnExp.ToString();
                break;
            case FightType.NPC:
            case FightType.Player:
                NormalRewardsGo.SetActive(true);
                TaskRewardsGo.SetActive(false);
                arenaRewardsGameObjects.SetActive(false);

                ExpRewardsLabel.text = curResult.prize_exp >= 0 ? ("+" + curResult.prize_exp) : curResult.prize_exp.ToString();
                GoldCupsRewardsLabel.text = curResult.prize_cups >= 0 ? ("+" + curResult.prize_cups) : curResult.prize_cups.ToString();
                ExpBookRewardsLabel.text = curResult.prize_expbooks >= 0 ? ("+" + curResult.prize_expbooks) : curResult.prize_expbooks.ToString();
                break;
            case FightType.Task:
                NormalRewardsGo.SetActive(false);
                TaskRewardsGo.SetActive(true);
                arenaRewardsGameObjects.SetActive(false);
                TaskPrize prize;
                // Prizes are keyed by the task level. With no entry for that level, the win and
                // lose groups keep their current state.
                if (GameManger.Instance.TaskPrizes.TryGetValue(challegeLevel, out prize))
                {
                    if (curResult.isWin)
                    {
                        TaskWin.SetActive(true);
                        TaskLose.SetActive(false);

                        TaskCoin.text = "+" + prize.gold;
                        TaskBall.text = "+" + prize.balls;
                        TaskCandy.text = "+" + prize.candy;
                    }
                    else
                    {
                        TaskWin.SetActive(false);
                        TaskLose.SetActive(true);
                    }
                }
                break;
        }

        AdManager.Instance.ShowAdmobFight();
    }

    /// <summary>
    /// Removes the opponent this screen used, a map object in NPC fights or a MapNpcs entry in
    /// Player fights, and unsubscribes the handlers added in Start.
    /// </summary>
    void OnDestroy()
    {
        if (MapNpc != null)
        {
            GameManger.Instance.RemoveMapObject(MapObjectType.Npc, MapNpc.id);
        }

        if (VirtualNpc != null)
        {
            GameManger.Instance.MapNpcs.Remove(VirtualNpc.id);
        }

        GameManger.Instance.UserFightRecive -= OnUserFightRecive;
        GameManger.Instance.UserRequestNpcRecived -= UserRequestNpcRecived;
        GameManger.Instance.UserRequestTaskFightRecived -= UserRequestTaskFightRecived;
        GameManger.Instance.UserFightRecive -= OnUserFightRecive;
    }

    /// <summary>
    /// Stores the result and starts FightDuration by name, which plays the turns and then shows the
    /// results.
    /// </summary>
    void OnUserFightRecive(FightResult result)
    {
        curResult = result;
        if (result == null)
        {
            Debug.LogError("Error");
        }
        StartCoroutine("FightDuration");
    }

    /// <summary>
    /// Ignored while the turns play. Otherwise it asks for confirmation and calls DoSurrender only
    /// on yes.
    /// </summary>
    void ShowWarning()
    {
        if (!isValidOperation)
        {
            return;
        }

        string title = LanguageService.Instance.GetLocalizeString("Warning");
        string tip = LanguageService.Instance.GetLocalizeString("doYouReallyWantToLeaveTheBattle") + "\n"
                     + LanguageService.Instance.GetLocalizeString("youWillLoseSeveralCups");
        WarningMessage message = new WarningMessage(WarningMessage.MessageEnumType.YesOrNoWarning, title, tip,
            LanguageService.Instance.GetLocalizeString("yes") + "!", LanguageService.Instance.GetLocalizeString("no") + "!");
        DDOLSingleton<WarningWindowManager>.Instance.ShowMesasgeBox(message, DoSurrender, null);
    }

    /// <summary>
    /// Closes the screen first, then tells the server which opponent the player flees from. Arena
    /// uses its own flee call with the arena npc id, while NPC and Player use the id from MapNpc or
    /// VirtualNpc. Task and None send nothing and show no ad.
    /// </summary>
    void DoSurrender()
    {
        CloseUI();
        
        int npcid = -1;
        switch (fightType)
        {
            case FightType.None:
                return;
            case FightType.Arena:
                npcid = selectedArenaNpcID;
                NetManager.Instance.ArenaFlee(npcid);
                AdManager.Instance.ShowAdmobFight();
                return;
            case FightType.NPC:
                npcid = MapNpc.id;
                break;
            case FightType.Player:
                npcid = VirtualNpc.id;
                break;
            case FightType.Task:
                return;
        }
       
        NetManager.Instance.Flee(npcid);

        AdManager.Instance.ShowAdmobFight();
    }

    /// <summary>
    /// Task fights bring back the task map before closing. The UpdateUserInfo flag is set for every
    /// fight type.
    /// </summary>
    void CloseUI()
    {
        if (fightType == FightType.Task)
        {
            TaskMapManager.Instance.Show();
        }
        UIManager.Instance.UpdateUserInfo = true;
        UIManager.Instance.CloseUI(GetUIType());
    }

    void ShowHelp()
    {
        if (!isValidOperation)
        {
            return;
        }
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.FightUI;
    }

    public void OpenMainPanel()
    {
        MainPanel.SetActive(true);
        Countdown.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set by Init, so pet cells are built only once even if SetUI and the events both call it.
    /// </summary>
    bool initialized;
    /// <summary>
    /// Builds both teams and then enables the fight button. fightType, and the opponent or arena
    /// choice, must already be set when this runs.
    /// </summary>
    void Init()
    {
        if (initialized)
        {
            return;
        }
        InitPlayerData();
        InitEnemeyData();

        canFight = true;
        initialized = true;
    }

    /// <summary>
    /// Always creates three cells in the player layout. A slot holding -1 gets a hidden cell and is
    /// left out of PlayerPets, so PlayerPets[0] is the first filled slot.
    /// </summary>
    void InitPlayerData()
    {
        GameObject petCellPrefab = Resources.Load<GameObject>(UtilPath.GetUIPetCellPath());
        if (petCellPrefab == null)
        {
            Debug.LogError("Error!");
        }

        SetPlayerInfo(OriginPlayerLevel, OriginCups, GameManger.Instance.ThePlayer.name);

        Player player = GameManger.Instance.ThePlayer;

        int[] teamMonsters = new int[3];
        teamMonsters[0] = teamMonsters[1] = teamMonsters[2] = -1;
        //Set Pets
        if (this.fightType == FightType.Arena)
        {
            // Arena teams are 1-based and use three entries each, so team 2 reads TeamMonArray[3],
            // [4] and [5].
            int index = selectedArenaTeam - 1;
            teamMonsters[0] = player.TeamMonArray[index * 3];
            teamMonsters[1] = player.TeamMonArray[index * 3 + 1];
            teamMonsters[2] = player.TeamMonArray[index * 3 + 2];
        }
        else
        {
            teamMonsters[0] = player.mon1;
            teamMonsters[1] = player.mon2;
            teamMonsters[2] = player.mon3;
        }
        
        PlayerPets = new List<PetICell>();
        GameObject mon1Go = GameObject.Instantiate(petCellPrefab);
        mon1Go.transform.parent = PlayerPetsLayout.transform;
        mon1Go.transform.localScale = new Vector3(1f, 1f, 1f);
        mon1Go.transform.localPosition = Vector3.zero;
        PetICell mon1Cell = mon1Go.GetComponent<PetICell>();
        if (teamMonsters[0] == -1)
        {
            mon1Cell.Hide();
        }
        else
        {
            PlayerPets.Add(mon1Cell);
            // Slot values are keys into UserMonsters.
            Monster mon1 = GameManger.Instance.UserMonsters[teamMonsters[0]];
            mon1Cell.SetPet(mon1);
        }

        GameObject mon2Go = GameObject.Instantiate(petCellPrefab);
        mon2Go.transform.parent = PlayerPetsLayout.transform;
        mon2Go.transform.localScale = new Vector3(1f, 1f, 1f);
        mon2Go.transform.localPosition = Vector3.zero;
        PetICell mon2Cell = mon2Go.GetComponent<PetICell>();
        if (teamMonsters[1] == -1)
        {
            mon2Cell.Hide();
        }
        else
        {
            Monster mon2 = GameManger.Instance.UserMonsters[teamMonsters[1]];
            mon2Cell.SetPet(mon2);
            PlayerPets.Add(mon2Cell);
        }

        GameObject mon3Go = GameObject.Instantiate(petCellPrefab);
        mon3Go.transform.parent = PlayerPetsLayout.transform;
        mon3Go.transform.localScale = new Vector3(1f, 1f, 1f);
        mon3Go.transform.localPosition = Vector3.zero;
        PetICell mon3Cell = mon3Go.GetComponent<PetICell>();

        if (teamMonsters[2] == -1)
        {
            mon3Cell.Hide();
        }
        else
        {   
            Monster mon3 = GameManger.Instance.UserMonsters[teamMonsters[2]];
            mon3Cell.SetPet(mon3);
            PlayerPets.Add(mon3Cell);
        }
    }

    /// <summary>
    /// Fills the enemy side from an Npc: name, level and cups first, then three cells for its first
    /// three monsters. An Npc with two monsters gets a hidden third cell, and monsters past the
    /// third are neither shown nor fought.
    /// </summary>
    void InitNPCEnemey(Npc npc)
    {
        GameObject petCellPrefab = Resources.Load<GameObject>(UtilPath.GetUIPetCellPath());
        if (petCellPrefab == null)
        {
            Debug.LogError("Error!");
        }
        //Set Name and levels
        SetEnemyInfo(npc.level, npc.cups, npc.name);
        Monster[] monsters = npc.monsters.ToArray();
        int count = monsters.Length;
        //Set Pets
        enemyPets = new List<PetICell>();
        for (int i = 0; i < 3; i++)
        {
            GameObject petCellGo = GameObject.Instantiate(petCellPrefab);
            petCellGo.transform.parent = this.EnemyPetsLayout.transform;
            petCellGo.transform.localScale = new Vector3(1f, 1f, 1f);
            petCellGo.transform.localPosition = Vector3.zero;
            PetICell pet = petCellGo.GetComponent<PetICell>();

            if (count < i + 1)
            {
                pet.Hide();
                continue;
            }

            pet.SetPet(monsters[i]);
            enemyPets.Add(pet);
        }
    }

    /// <summary>
    /// Picks the opponent by fight type. Arena reads MapNpcs by the arena npc id, NPC and Player
    /// use MapNpc or else VirtualNpc, and Task builds its side here from the first three
    /// TaskMonsters.
    /// </summary>
    void InitEnemeyData()
    {
        GameObject petCellPrefab = Resources.Load<GameObject>(UtilPath.GetUIPetCellPath());
        if (petCellPrefab == null)
        {
            Debug.LogError("Error!");
        }
        switch (fightType)
        {
            case FightType.Arena:
                Npc npc = GameManger.Instance.MapNpcs[selectedArenaNpcID];
                InitNPCEnemey(npc);
                break;
            case FightType.NPC:
            case FightType.Player:
                Npc currentnpc = MapNpc == null ? VirtualNpc : MapNpc;
                InitNPCEnemey(currentnpc);
                break;
            case FightType.Task:
                // Task opponents have no level or cups. Those labels and the cup image are
                // cleared, and the name shows the task level instead.
                EnemyLevelLabel.text = string.Empty;
                Enemycups.text = string.Empty;
                EnemyName.text = ("Level " + challegeLevel);
                EnemyCupImg.gameObject.SetActive(false);
                enemyPets = new List<PetICell>();
                for (int i = 0; i < 3; i++)
                {
                    GameObject petCellGo = GameObject.Instantiate(petCellPrefab);
                    petCellGo.transform.parent = this.EnemyPetsLayout.transform;
                    petCellGo.transform.localScale = new Vector3(1f, 1f, 1f);
                    petCellGo.transform.localPosition = Vector3.zero;
                    PetICell pet = petCellGo.GetComponent<PetICell>();
                    pet.SetPet(GameManger.Instance.TaskMonsters[i]);
                    enemyPets.Add(pet);
                }
                break;
        }
    }
    
    public void SetPlayerInfo(int level, int cups, string name)
    {
        this.PlayerLevelLabel.text = "LV  "+level;
        this.Playercups.text = cups + "";
        this.PlayerName.text = name;
    }
    public void SetEnemyInfo(int level, int cups, string name)
    {
        this.EnemyName.resizeTextMaxSize = 100;
        this.EnemyLevelLabel.text = "LV  " + level;
        this.Enemycups.text = cups + "";
        this.EnemyName.text = name;
    }

    public void Quit()
    {
        IxsaLin.Singleton<UIManager>.Instance.CloseUI(GetUIType());
    }


    /// <summary>
    /// The number of parameters picks the fight type. None means a Player fight, one means an NPC
    /// fight with the map GameObject, two means a Task fight with its level first, and three means
    /// an Arena fight with npc id then team. Any other count changes nothing.
    /// </summary>
    protected override void SetUI(params System.Object[] uiParams)
    {
        if (uiParams.Length == 0)
        {
            // Player and Task fights wait behind the countdown, and Init runs later from a
            // GameManger event.
            this.fightType = FightType.Player;
            MainPanel.SetActive(false);
            this.Countdown.gameObject.SetActive(true);
            Countdown.StartCounting();

            return;
        }
        if (uiParams.Length == 1)
        {
            this.fightType = FightType.NPC;
            MainPanel.SetActive(true);
            this.Countdown.gameObject.SetActive(false);

            GameObject npcGO = uiParams[0] as GameObject;
            if (npcGO == null)
            {
                Debug.LogError("Error  !!!");
            }
            MapObjectComponent objecComponent = npcGO.GetComponent<MapObjectComponent>();
            // The object's mapid is the key into MapNpcs.
            MapNpc = GameManger.Instance.MapNpcs[objecComponent.mapid];

            this.Init();
            return;
        }
        if (uiParams.Length == 2)
        {
            this.challegeLevel = (int)uiParams[0];
            MainPanel.SetActive(false);
            this.Countdown.gameObject.SetActive(true);
            Countdown.StartCounting();
            this.fightType = FightType.Task;
            return;
        }

        if (uiParams.Length == 3)
        {
            this.fightType = FightType.Arena;
            selectedArenaNpcID = (int)uiParams[0];
            selectedArenaTeam = (int)uiParams[1];

            Init();

            return;
        }
    }
}
