/*
 * Shows one tutorial page at a time by instantiating a prefab from Tutorials under ParentTrans and
 * removing earlier copies. Show maps a UI type to a page, and the Previous and Next buttons switch
 * between pages 0 and 1, the only pages that show them. OK hides the book and resets the current
 * page.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HelpBook : MonoBehaviour
{

    public Transform ParentTrans;
    public Button OkBtn;
    public Button PreviousBtn;
    public Button NextBtn;

    public GameObject[] Tutorials;

    /// <summary>
    /// -1 means no page is shown, so after Hide any page can be shown again.
    /// </summary>
    int curIndex = -1;

    void Awake()
    {
        OkBtn.onClick.AddListener(() =>
        {
            Hide();
        });
        SetPreNexBtnVisible(false);

        Hide();
        NextBtn.onClick.AddListener(() =>
        {
            ShowTutorial(1);
        });
        PreviousBtn.onClick.AddListener(() =>
        {
            ShowTutorial(0);
        });
    }

    void Hide()
    {
        curIndex = -1;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only three UI types have a page, and any other type returns without showing anything.
    /// </summary>
    public void Show(IxsaLin.EnumUIType type)
    {
        int index = 0;

        switch (type)
        {
            case IxsaLin.EnumUIType.CaughtPetUI:
                index = 2;
                break;
            case IxsaLin.EnumUIType.TreasureHunterUI:
                index = 3;
                break;
            case IxsaLin.EnumUIType.BallUI:
                index = 0;
                break;
            default:
                return;
        }

        ShowTutorial(index);
    }

    void SetPreNexBtnVisible(bool value)
    {
        PreviousBtn.gameObject.SetActive(value);
        NextBtn.gameObject.SetActive(value);
    }

    /// <summary>
    /// Showing the page already shown does nothing, and -1 hides the book. The book is moved to the
    /// last sibling so it draws above its siblings.
    /// </summary>
    void ShowTutorial(int index)
    {
        if (index == curIndex)
        {
            return;
        }

        if (index == -1)
        {
            Hide();
            return;
        }

        SetPreNexBtnVisible(false);

        curIndex = index;
        if (index == 0 || index == 1)
        {
            SetPreNexBtnVisible(true);
        }

        DeleteOthers();

        GameObject tutorial = GameObject.Instantiate(Tutorials[index]);
        tutorial.transform.SetParent(this.ParentTrans);
        tutorial.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        tutorial.transform.localPosition = Vector3.zero;
        tutorial.transform.localScale = new Vector3(1f, 1f, 1f);

        this.transform.SetAsLastSibling();
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during the loop
    /// and every earlier page is removed.
    /// </summary>
    void DeleteOthers()
    {
        if (ParentTrans.childCount >= 1)
        {
            for (int i = 0; i < ParentTrans.childCount; i++)
            {
                Destroy(ParentTrans.GetChild(i).gameObject);
            }
        }
    }
}
