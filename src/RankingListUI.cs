/*
 * Builds the battle ranking screen. On Start it wires the close button to ask the UI manager to
 * close this UI type, then fills a scroll list with one prefab row per entry in the game manager's
 * ranking list. It also fills a separate row with the local player's own rank, cups and pets. Each
 * row receives a RankingPlayer through RankingPlayerData.SetData.
 */
using System.Collections.Generic;
using Beltera;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对战排行版信息结构
/// </summary>
public class RankingPlayer
{
    public int TopValue;
    public string name;
    public int level;   // 等级
    public int cups;    // 奖杯数
    public List<RankingPetUnit> pets = new List<RankingPetUnit>(); // 记录3个宠物数据，（名字和等级）
}

/// <summary>
/// 对战排行版 UI Class
/// </summary>
public class RankingListUI : IxsaLin.BaseUI
{
    public Button CloseBtn;
    public RankingPlayerData PlayerData;
    public ScrollRect ScrollView;

    public GameObject PlayerDataPrefab;


    // Start is called before the first frame update
    void Start()
    {
        CloseBtn.onClick.AddListener(() =>
        {
            IxsaLin.Singleton<IxsaLin.UIManager>.Instance.CloseUI(GetUIType());
        });
        // Init adds new rows on every call without removing old ones, so it runs once here after
        // the listener is attached.
        Init();
    }

    public override IxsaLin.EnumUIType GetUIType()
    {
        return IxsaLin.EnumUIType.RankingListUI;
    }

    /// <summary>
    /// 更新对战列表数据
    /// </summary>
    public void Init()
    {
        int count = IxsaLin.Singleton<GameManger>.Instance.RankingLists.Count;
        if(count <= 0)
        {
            // With an empty ranking list the method stops here, so the player's own row below is
            // also left unset.
            return;
        }

        //更新排行榜
        //成员内间距高度
        float paddings = ScrollView.content.GetComponent<VerticalLayoutGroup>().spacing;
        float itemHeight = PlayerDataPrefab.transform.GetComponent<RectTransform>().rect.height;

        // Content height is row height plus spacing per row: spacing 10, row height 100 and 5
        // entries give 550. The width is kept.
        ScrollView.content.sizeDelta = new Vector2(ScrollView.content.sizeDelta.x, (paddings+itemHeight)* count);
        for(int i=0;i<count;i++)
        {
            /*UI-创建item节点*/
            GameObject itemObj = GameObject.Instantiate(PlayerDataPrefab);
            itemObj.transform.SetParent(ScrollView.content);
            itemObj.name = (i + 1).ToString();
            // Position and scale are reset after parenting, so the row takes no offset or scale
            // from the conversion into the content's space.
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = new Vector3(1, 1, 1);
            //获取自身数据
            RankingPlayerData item = itemObj.transform.GetComponent<RankingPlayerData>();
            item.SetData(IxsaLin.Singleton<GameManger>.Instance.RankingLists[i]);
        }

        //更新玩家个人信息
        Player  player = IxsaLin.Singleton<GameManger>.Instance.ThePlayer;
        RankingPlayer theplayer = new RankingPlayer();
        // Rank comes from the separate PlayerRank value, not from this player's place in the list.
        theplayer.TopValue = IxsaLin.Singleton<GameManger>.Instance.PlayerRank;
        theplayer.name = player.name;
        theplayer.level = player.level;
        theplayer.cups = player.cups;
        theplayer.pets.Clear();
        // A slot value of -1 means empty; otherwise it is the key into UserMonsters. Pets are
        // appended in slot order, so an empty first slot moves the second slot's pet to index 0.
        if (player.mon1 != -1)
        {
            RankingPetUnit pet = new RankingPetUnit();
            Monster mon = IxsaLin.Singleton<GameManger>.Instance.UserMonsters[player.mon1];
            pet.name = mon.name;
            pet.id = mon.mid;
            pet.level = mon.level;
            theplayer.pets.Add(pet);
        }
        if(player.mon2 != -1)
        {
            RankingPetUnit pet = new RankingPetUnit();
            Monster mon = IxsaLin.Singleton<GameManger>.Instance.UserMonsters[player.mon2];
            pet.name = mon.name;
            pet.id = mon.mid;
            pet.level = mon.level;
            theplayer.pets.Add(pet);
        }
        if (player.mon3 != -1)
        {
            RankingPetUnit pet = new RankingPetUnit();
            Monster mon = IxsaLin.Singleton<GameManger>.Instance.UserMonsters[player.mon3];
            pet.name = mon.name;
            pet.id = mon.mid;
            pet.level = mon.level;
            theplayer.pets.Add(pet);
        }

        PlayerData.SetData(theplayer);
    }

}
