/*
 * Displays one ranking row. SetData stores the RankingPlayer, then fills the pet slots before the
 * rank, name, level and cup texts. The pet methods read the stored player, so it must be set
 * first. Ranks 1 to 3 get sprites picked by rank from two parallel name arrays, and other ranks
 * hide the flag image.
 */
using UnityEngine;
using UnityEngine.UI;
using Beltera;

public class RankingPlayerData : MonoBehaviour
{
    public Image RankingFlag;
    public Image RankingFrame;
    public Text TopNumber;
    public Text PlayerName;
    public Text PlayerLevel;
    public Text[] MonsLevel;
    public Text CupsVal;
    public Image[] Pets;

    private int MaxPetsCount = 3;

    /// <summary>
    /// Sprite names for ranks 1, 2 and 3 in order, read at rank minus one.
    /// </summary>
    private string[] Frames = new string[] { "92", "93", "94" };
    private string[] Flags = new string[] { "92_2", "93_2", "94_2" };

    private RankingPlayer rankingPlayer;
    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("On Button Click ..."+gameObject.name);
        });
    }

    /// <summary>
    /// 设置排行榜玩家信息
    /// </summary>
    public void SetPlayerData(int topVal,string PlayerName, int playerLevel, int cups)
    {
        TopNumber.text = topVal.ToString();
        this.PlayerName.text = PlayerName;
        PlayerLevel.text = "LV " + playerLevel.ToString();
        CupsVal.text = cups.ToString();
        if(topVal<=3)
        {
            RankingFlag.sprite = IxsaLin.Singleton<IxsaLin.UIManager>.Instance.LoadUISprite(Flags[topVal - 1]);
            RankingFrame.sprite = IxsaLin.Singleton<IxsaLin.UIManager>.Instance.LoadUISprite(Frames[topVal - 1]);
        }
        else
        {
            RankingFlag.gameObject.SetActive(false);
        }
    }


    public void SetPetsData()
    {
        int count = rankingPlayer.pets.Count;
        // At most three pets are shown: 5 pets show 3, and 2 pets show 2.
        int shownCount = (count > MaxPetsCount) ? MaxPetsCount : count;
        int lastShown = 0;
        for (int i = 0; i < shownCount; i++)
        {
            SetPetData(i);
            lastShown = i;
        }
        // Slots after the last shown one are hidden. With no pets, shownCount is 0, so all three
        // are hidden starting at index 0. With three shown, 2 + 1 is not below 3, so nothing is
        // hidden.
        if(lastShown + 1 < MaxPetsCount)
        {
            for (int i = shownCount; i < MaxPetsCount; i++)
            {
                SetPetData(i, false);
            }
        }
    }

    private void SetPetData(int index, bool show = true)
    {
        // Indexes outside 0 to 2 are ignored.
        if(index < 0 || index > 2)
        {
            return;
        }
        if (show)
        {
            MonsLevel[index].text = "LV " + rankingPlayer.pets[index].level.ToString();
            Pets[index].gameObject.SetActive(true);
            // The icon is loaded by the file name PetDefine derives from the pet id.
            Pets[index].sprite = IxsaLin.Singleton<IxsaLin.UIManager>.Instance.LoadPetSprite(PetDefine.GetSecurPetFileName(rankingPlayer.pets[index].id));
        }
        else
        {
            MonsLevel[index].text = string.Empty;
            Pets[index].gameObject.SetActive(false);
        }
    }

    public void SetData(RankingPlayer rpdata)
    {
        rankingPlayer = rpdata;
        SetPetsData();
        SetPlayerData(rpdata.TopValue, rpdata.name, rpdata.level, rpdata.cups);
    }
}
