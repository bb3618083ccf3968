/*
 * Runs the main map screen. Start finds buttons by child name and wires them to handlers that open
 * other UIs, send NetManager requests, or first check the player's team, bait and shoes. Two
 * real-time coroutines tick once per second. DoFreeMove limits a shoes-enabled free-walk session,
 * during which the joystick steers the avatar. DoGetRewardCount counts down to the giftbox reward
 * and is restarted each time a gift is received. OnDestroy removes the joystick and gift handlers
 * that Start adds.
 */
using System;
using System.Collections;
using DG.Tweening;
using Localization;
using Beltera;
using UnityEngine;
using UnityEngine.UI;
using IxsaLin;

public class MainUIView : BaseUI
{
  public Text CupsLabel;
  public Text GoldLabel;
  public Button TaskBtn;
  public Button CupBtn;
  public GameObject TaskMapPrefab;
  Text _bootText;
  Text _lureText;
  /// <summary>
  /// Length of one free-walk session in seconds.
  /// </summary>
  private int WaitSeconds = 180;
  public Button OpenGoldUIBtn;
  [SerializeField]
  private Button ArenaBtn;
  private Toggle BootBtn;
  /// <summary>
  /// Seconds already spent in the current free-walk session. Start sets it when resuming,
  /// DoFreeMove advances it and resets it to 0 at the end.
  /// </summary>
  int usedSeconds;
  /// <summary>
  /// True while a free-walk session runs. OpenBoot won't start a second session, and JoystickMoving
  /// moves the avatar only while this is set.
  /// </summary>
  bool startCounting;
  Transform AvatarTrans;
  private MoveAvatar avatarMove;
  private FixedJoyStickHandler joyStickHandler;
  private Button rewardBtn;
  private Text rewardText;
  private int RewardUsedSconds;
  private int RewardWaitSeconds = 10;
  private float lastFightTime;
  void Start()
  {

    rewardBtn = transform.Find("GetRewardBtn").GetComponent<Button>();
    rewardBtn.onClick.AddListener(GetPerHourRewards);
    rewardBtn.interactable = false;
    rewardText = rewardBtn.transform.Find("Text").GetComponent<Text>();


    // init button handlers
    Button FightButton = transform.Find("FightBtn").GetComponent<Button>();
    FightButton.onClick.AddListener(FightButtonHandler);

    Button BlureButton = transform.Find("BlureBtn").GetComponent<Button>();
    BlureButton.onClick.AddListener(OpenLureUI);

    BootBtn = transform.Find("BootBtn").GetComponent<Toggle>();

    BootBtn.onValueChanged.AddListener(OpenBoot);

    Button BallButton = transform.Find("BallBtn").GetComponent<Button>();
    BallButton.onClick.AddListener(OpenBallUI);

    Button AdsPlayButton = transform.Find("AdsPlayBtn").GetComponent<Button>();
    AdsPlayButton.onClick.AddListener(PlayAds);

    OpenGoldUIBtn.onClick.AddListener(() =>
    {
      UIManager.Instance.OpenUI(EnumUIType.BuyGoldUI);
    });

    Button characterButton = transform.Find("CharacterBtn").GetComponent<Button>();
    characterButton.onClick.AddListener(() =>
    {
      UIManager.Instance.OpenUI(EnumUIType.CharacterUI);
    });

    TaskBtn.onClick.AddListener(OpenTaskMap);
    CupBtn.onClick.AddListener(() =>
    {
      UIManager.Instance.OpenUI(EnumUIType.RankingListUI);
    });

    _lureText = transform.Find("BlureBtn/Text").GetComponent<Text>();
    _bootText = transform.Find("BootBtn/Label").GetComponent<Text>();
    AvatarTrans = transform.Find("/Avatar");
    avatarMove = AvatarTrans.GetComponent<MoveAvatar>();
    joyStickHandler = transform.Find("JoyStick").GetChild(0).GetComponent<FixedJoyStickHandler>();
    joyStickHandler.beginControl.AddListener(JoystickBegin);
    joyStickHandler.controlling.AddListener(JoystickMoving);
    joyStickHandler.endControl.AddListener(JoystickEnd);
    UpdateUserDataLabels();

    HideJoystick();
    if (GameManger.Instance.State == GameState.Walking)
    {
      BootBtn.isOn = true;
      BootBtn.interactable = false;
      // Resumes a running session. If FlyShoeTime was 40 s ago, usedSeconds is 40 and the first
      // tick shows 02:19. At 180 s or more, DoFreeMove ends the session at once.
      usedSeconds = (int)(DateTime.Now - GameManger.Instance.FlyShoeTime).TotalSeconds;
      avatarMove.SetCanFreeMove();
      StartCoroutine("DoFreeMove");
      startCounting = true;
      ShowJoystick();
    }

    GameManger.Instance.UserOnGiftRecived += OnUserGiftRecived;
    RewardUsedSconds = GameManger.Instance.GiftboxTime;
    RewardWaitSeconds = GameManger.Instance.GiftboxDue;
    StartCoroutine("DoGetRewardCount");

    StartCoroutine("CheckName");

    ArenaBtn.onClick.AddListener(() => { OnArena(); });
  }

  private IEnumerator CheckName()
  {
    // if it is the first time, create a new view to get the name
    yield return new WaitForSeconds(2f);
    // Compared case-insensitively, so "Player" also opens the ChangeName view, placed under this
    // view at unit scale and the origin.
    if (GameManger.Instance.ThePlayer.name.ToLower() == "player")
    {
      var go = Resources.Load<GameObject>("Prefabs/Views/ChangeName");
      GameObject newGo = Instantiate(go);
      newGo.transform.SetParent(transform);
      newGo.transform.localScale = new Vector3(1f, 1f, 1f);
      newGo.transform.localPosition = Vector3.zero;
      newGo.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }
    yield return null;

  }

  void OpenTaskMap()
  {
    if (!IsCanFight())
    {
      DDOLSingleton<WarningWindowManager>.Instance.ShowMesasgeBox(new WarningMessage(WarningMessage.MessageEnumType.BlueWarning, LanguageService.Instance.GetLocalizeString("Sorry"), LanguageService.Instance.GetLocalizeString("You must have at least one beltera"), string.Empty, string.Empty), null, null);
      return;
    }
    if (TaskMapManager.Instance != null)
    {
      TaskMapManager.Instance.Show();
    }
    else
    {
      // TaskMapManager.Instance is used right after instantiating the prefab, so it must exist by
      // then; the map starts at the player's task plus one.
      var taskMap = Instantiate(TaskMapPrefab);
      taskMap.name = "TaskMap";
      TaskMapManager.Instance.InitTaskMap(GameManger.Instance.ThePlayer.task + 1);
    }
  }

  #region GiftboxCounting
  void OnUserGiftRecived()
  {
    RewardUsedSconds = GameManger.Instance.GiftboxTime;
    RewardWaitSeconds = GameManger.Instance.GiftboxDue;
    StartCoroutine("DoGetRewardCount");
  }

  System.Collections.IEnumerator DoGetRewardCount()
  {
    // This local shadows the usedSeconds field, so this countdown and the free-walk timer don't
    // share a counter.
    int usedSeconds = RewardUsedSconds;
    // The loop runs while the remaining time is not negative, so 00:00:00 stays for a second
    // before the button unlocks. Remaining 3725 shows 01:02:05.
    while ((RewardWaitSeconds - usedSeconds) >= 0)
    {
      int hour = (RewardWaitSeconds - usedSeconds) / 3600;
      int minutes = (RewardWaitSeconds - usedSeconds) / 60 % 60;
      int seconds = (RewardWaitSeconds - usedSeconds) % 60;
      rewardText.text = hour.ToString().PadLeft(2, '0') + ":" + minutes.ToString().PadLeft(2, '0') + ":" + seconds.ToString().PadLeft(2, '0');
      usedSeconds++;
      yield return new WaitForSecondsRealtime(1);
    }
    rewardBtn.interactable = true;
    yield return new WaitForSecondsRealtime(0.2f);
    DoRewardAnimation();

    yield return null;
  }

  void DoRewardAnimation()
  {
    rewardText.text = string.Empty;
    // An endless yoyo tween pulses the button between its size and 0.85 every 0.5 s until
    // GetPerHourRewards kills it.
    rewardBtn.transform.DOScale(0.85f, 0.5f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
  }

  void GetPerHourRewards()
  {
    NetManager.Instance.FetchGiftbox();
    // The button can become interactable again only when a restarted DoGetRewardCount finishes.
    rewardBtn.interactable = false;
    rewardBtn.transform.DOKill(false);
  }
  #endregion

  void DoReady()
  {

  }
  System.Collections.IEnumerator DoFreeMove()
  {
    // usedSeconds is increased before formatting, so a fresh session first shows 02:59 and ends on
    // 00:00.
    while ((WaitSeconds - usedSeconds) > 0)
    {
      usedSeconds++;
      int minutes = (WaitSeconds - usedSeconds) / 60;
      int seconds = (WaitSeconds - usedSeconds) % 60;
      _bootText.text = minutes.ToString().PadLeft(2, '0') + ":" + seconds.ToString().PadLeft(2, '0');
      yield return new WaitForSecondsRealtime(1);
    }
    // Ending the session unlocks the toggle, hides the joystick and sends the avatar back. It also
    // puts the shoes count back on the boot label, which held the timer.
    startCounting = false;
    BootBtn.interactable = true;
    BootBtn.isOn = false;
    usedSeconds = 0;
    HideJoystick();
    avatarMove.GoBack();
    SetBoots(GameManger.Instance.ThePlayer.shoes);
    yield return null;
  }

  void ShowJoystick()
  {
    joyStickHandler.transform.gameObject.SetActive(true);
  }

  void HideJoystick()
  {
    joyStickHandler.transform.gameObject.SetActive(false);
  }

  void JoystickBegin()
  {
    if (joyStickHandler.transform.gameObject.activeInHierarchy)
    {
      avatarMove.JoyStickBegin();
    }
  }

  void JoystickEnd()
  {
    avatarMove.JoyStickEnd();
  }

  void JoystickMoving(Vector3 dir)
  {
    // Outside a session, movement input ends joystick control instead of moving the avatar.
    if (startCounting)
    {
      avatarMove.JoystickMoving(dir);
    }
    else
    {
      avatarMove.JoyStickEnd();
    }
  }

  void OnDestroy()
  {
    joyStickHandler.beginControl.RemoveListener(JoystickBegin);
    joyStickHandler.controlling.RemoveListener(JoystickMoving);
    joyStickHandler.endControl.RemoveListener(JoystickEnd);
    GameManger.Instance.UserOnGiftRecived -= OnUserGiftRecived;
  }

  public override EnumUIType GetUIType()
  {
    return EnumUIType.MainUI;
  }

  private bool IsCanFight()
  {
    var user = GameManger.Instance.ThePlayer;
    var mon1 = user.mon1;
    var mon2 = user.mon2;
    var mon3 = user.mon3;
    // Fails only when all three team slots hold -1.
    if (mon1 == -1 && mon2 == -1 && mon3 == -1)
    {
      return false;
    }
    return true;
  }

  #region on Arena
  void OnArena()
  {
    // Counts every owned monster in UserMonsters, not the three team slots.
    if (GameManger.Instance.UserMonsters.Count < 3)
    {
      DDOLSingleton<WarningWindowManager>.Instance.ShowMesasgeBox(new WarningMessage(WarningMessage.MessageEnumType.BlueWarning, LanguageService.Instance.GetLocalizeString("Sorry"), LanguageService.Instance.GetLocalizeString("You must have at least 3 monsters to fight"), string.Empty, string.Empty), null, null);
      return;
    }
    NetManager.Instance.ArenaInit();
  }
  #endregion


  #region field Handler
  void FightButtonHandler()
  {
    if (!IsCanFight())
    {
      DDOLSingleton<WarningWindowManager>.Instance.ShowMesasgeBox(new WarningMessage(WarningMessage.MessageEnumType.BlueWarning, LanguageService.Instance.GetLocalizeString("Sorry"), LanguageService.Instance.GetLocalizeString("You must have at least one beltera to fight"), string.Empty, string.Empty), null, null);
      return;
    }

    // A press within 5 s of the last accepted one is dropped. Accepted at 12.0 s, a press at 15.5
    // s is ignored and one at 17.0 s goes through.
    if (Time.time - lastFightTime < 5)
    {
      return;
    }
    lastFightTime = Time.time;
    NetManager.Instance.FightUI();
    UIManager.Instance.OpenUI(EnumUIType.FightUI);
  }

  public override void UpdateUserDataLabels()
  {
    base.UpdateUserDataLabels();
    var user = GameManger.Instance.ThePlayer;
    CupsLabel.text = user.cups.ToString();
    GoldLabel.text = user.gold.ToString();
    SetLure(user.bait);
    SetBoots(user.shoes);
  }

  private void OpenLureUI()
  {
    if (GameManger.Instance.ThePlayer.bait <= 0)
    {
      UIManager.Instance.OpenUI(EnumUIType.ShopUI);
      return;
    }
    var lureMapObj = Resources.Load<GameObject>("Prefabs/MapItem/LureMapObj");
    GameObject newObj = GameObject.Instantiate(lureMapObj);
    // Random.Range with ints excludes the maximum, so the lure lands at a whole-degree angle, 10
    // to 19 units from the avatar on the horizontal plane.
    int randomAngle = UnityEngine.Random.Range(0, 360);
    Vector3 forward = new Vector3(0, 0, UnityEngine.Random.Range(10, 20));
    Vector3 finalDir = Quaternion.Euler(0, randomAngle, 0) * forward;
    newObj.transform.position = finalDir + AvatarTrans.position;
    Destroy(newObj, 30f);

    UIManager.Instance.ShowLabelWarning(LanguageService.Instance.GetLocalizeString("belteraWillBeHereSoon"));
    Coordinates playerLocation = Coordinates.convertVectorToCoordinates(AvatarTrans.transform.position);
    // Latitude and longitude are truncated to int before sending.
    NetManager.Instance.Lure((int)playerLocation.latitude, (int)playerLocation.longitude);

  }

  private void OpenBoot(bool isSelected)
  {
    // Only switching on is handled; setting isOn to false elsewhere calls this with false, which
    // does nothing.
    if (isSelected)
    {
      if (GameManger.Instance.ThePlayer.shoes <= 0)
      {
        UIManager.Instance.OpenUI(EnumUIType.ShopUI);
        BootBtn.isOn = false;
        return;
      }
      if (!startCounting)
      {
        // The toggle is locked while the session runs, so only DoFreeMove switches it off.
        BootBtn.interactable = false;
        startCounting = true;
        avatarMove.SetCanFreeMove();
        GameManger.Instance.State = GameState.Walking;
        StartCoroutine("DoFreeMove");
        ShowJoystick();
        GameManger.Instance.StartFlyShoe();
      }
    }
  }

  private void OpenBallUI()
  {
    UIManager.Instance.OpenUI(EnumUIType.BallUI);
  }

  private void OpenGoldUI()
  {
    UIManager.Instance.OpenUI(EnumUIType.BuyGoldUI);
  }

  private void PlayAds()
  {
    AdManager.Instance.ShowAd(AdRwardType.AdButton, 0);
  }

  void SetBoots(int boots)
  {
    // A negative count leaves the previous label text unchanged.
    if (boots < 0) return;
    _bootText.text = boots.ToString();
  }

  void SetLure(int lure)
  {
    if (lure < 0) return;
    _lureText.text = lure.ToString();
  }
  #endregion
}
