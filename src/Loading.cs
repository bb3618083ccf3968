/*
 * Shows the loading screen while the game starts up. It applies the saved language, or English
 * when none is stored. It starts game initialisation, shows one random pet, and loads the Main
 * scene in the background with activation held back. The scene can only activate once two things
 * happen: LoadScene has counted curProgress up to 100, and OnUserInit has set allowNextSceneActive
 * after a successful init.
 */
using System.Collections;
using Beltera;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using IxsaLin;
using Localization;

public class Loading : MonoBehaviour
{
  // status
  public Slider LoadingBar;
  public Text ProgressText;
  public Text LoadingText;
  public Transform PetParentTrans;
  AsyncOperation _asyncOperation;
  public Text PetNameLabel;
  AsyncOperation op;
  int curProgress;
  string _loadingStr;
  private bool allowNextSceneActive = false;

  void Start()
  {
    var hasSavedLanguage = PlayerPrefs.HasKey("Language");
    if (hasSavedLanguage)
    {
      var language = (LanguageEnum)PlayerPrefs.GetInt("Language");
      GameManger.Instance.CurrentLanguage = language;
      LanguageService.Instance.Language = new LanguageInfo(language);
      _loadingStr = LanguageService.Instance.GetLocalizeString("Loading");
      LoadingText.text = _loadingStr;
    }
    else
    {
      GameManger.Instance.CurrentLanguage = LanguageEnum.English;
      LanguageService.Instance.Language = new LanguageInfo(LanguageEnum.English);
      _loadingStr = LanguageService.Instance.GetLocalizeString("Loading");
      LoadingText.text = _loadingStr;
    }
    Load(); 
  }

  void Load()
  {
    // Subscribing before InitGame means OnUserInit still gets the result if it is raised during
    // that call.
    GameManger.Instance.UserInit += OnUserInit;
    GameManger.Instance.InitGame();
    LoadOnePet();
    StartCoroutine(LoadScene());
    StartCoroutine(UpdateLoadingLabel());
  }

  void ReLoad()
  {
    GameManger.Instance.InitGame();
  }

  void OnUserInit(bool success)
  {
    if (success)
    {
      allowNextSceneActive = true;
    }
    else
    {
      // Retry is wired to ReLoad, which only runs InitGame again; the UserInit subscription stays,
      // so the next result comes back here.
      DDOLSingleton<WarningWindowManager>.Instance.ShowMesasgeBox(new WarningMessage(WarningMessage.MessageEnumType.BlueWarning, LanguageService.Instance.GetLocalizeString("Error"), LanguageService.Instance.GetLocalizeString("Network error."), LanguageService.Instance.GetLocalizeString("Retry"), string.Empty), ReLoad, null);
    }
  }

  void ShowNextScene()
  {
    // Drops the handlers added in Load and OnUserInit before the Main scene is activated.
    GameManger.Instance.UserInit -= OnUserInit;
    DDOLSingleton<WarningWindowManager>.Instance.RemoveOriginInstance();
    DDOLSingleton<WarningWindowManager>.Instance.onOKBtnClicked -= ReLoad;
    op.allowSceneActivation = true; 
  }

  #region frame
  void Update()
  {
    if (curProgress > 99 && allowNextSceneActive)
    {
      ShowNextScene();
    }
  }
  IEnumerator LoadScene()
  {
    int displayProgress = 0;
    int toProgress = 0;
    op = SceneManager.LoadSceneAsync("Main");
    op.allowSceneActivation = false;
    // While allowSceneActivation is false, Unity stops progress at 0.9. Until then the bar trails
    // the real progress by one percent per frame: progress 0.45 gives toProgress 45, reached in
    // single steps.
    while (op.progress < 0.9f)
    {
      toProgress = (int)(op.progress * 100);
      while (displayProgress < toProgress)
      {
        ++displayProgress;
        SetLoadingPercentage(displayProgress);
        yield return new WaitForEndOfFrame();
      }
      yield return null;
    }
    // curProgress is written only here, after loading has reached 0.9, so Update cannot activate
    // the scene before the bar shows 100.
    while (displayProgress < 100)
    {
      ++displayProgress;
      displayProgress = Mathf.Min(displayProgress, 100);
      curProgress = displayProgress;
      SetLoadingPercentage(displayProgress);
      yield return new WaitForEndOfFrame();
    }
  }
  void SetLoadingPercentage(int progress)
  {
    ProgressText.text = progress + "%";
    LoadingBar.value = progress;
  }

  void SetLabel(int value)
  {
    ProgressText.text = value + "%";
  }

  IEnumerator UpdateLoadingLabel()
  {
    // Cycles the suffix every 0.5 s through none, ".", "..", "..." and back; the longest pattern
    // is tested first because "..." also contains ".." and ".".
    while (true)
    {
      float wait = 0.5f;
      var loadingStr = LoadingText.text;
      if (loadingStr.Contains("..."))
      {
        LoadingText.text = _loadingStr;
        yield return new WaitForSeconds(wait);
      }
      else if (loadingStr.Contains(".."))
      {
        LoadingText.text = _loadingStr + "...";
        yield return new WaitForSeconds(wait);
      }
      else if (loadingStr.Contains("."))
      {
        LoadingText.text = _loadingStr + "..";
        yield return new WaitForSeconds(wait);
      }
      else
      {
        LoadingText.text = _loadingStr + ".";
        yield return new WaitForSeconds(wait);
      }
    }
  }
  #endregion

  #region Load pet

  void LoadOnePet()
  {
    var path = UtilPath.GetOneRandomPet();
    // Without a '/', LastIndexOf gives -1 and the whole path becomes the name.
    var index = path.LastIndexOf('/');
    var petName = path.Substring(index + 1);
    PetNameLabel.text = petName;

    var pet = Resources.Load<GameObject>(path);
    var petObj = Instantiate(pet);
    petObj.transform.parent = PetParentTrans;
    var originalScale = petObj.transform.localScale;
    petObj.transform.localPosition = new Vector3(0, 0, -200);
    // A name containing Motres gets a fixed scale of 800; any other pet is seven times its prefab
    // scale.
    if (petObj.name.Contains("Motres"))
    {
      petObj.transform.localScale = new Vector3(800, 800, 800); ;
    }
    else
    {
      petObj.transform.localScale = originalScale * 7;

    }
    petObj.transform.localEulerAngles = new Vector3(0, 250, 0);
    SetLayer(petObj.transform, "UI");
  }

  void SetLayer(Transform trans, string lname)
  {
    // GetComponentsInChildren includes the root itself but by default skips inactive children, so
    // those keep their layer.
    foreach (Transform item in trans.GetComponentsInChildren<Transform>())
    {
      item.gameObject.layer = LayerMask.NameToLayer(lname);
    }
  }
  #endregion
}
