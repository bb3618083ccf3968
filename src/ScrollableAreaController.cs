using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IxsaLin;
using Beltera;

/// <summary>
/// One of the arena's lists: the bag, the top ranks or the store. A cell is a Button whose image
/// is the icon, with a child Text "Text".
/// </summary>
public class ScrollableAreaController : MonoBehaviour {

    public GameObject CellPrefab;
    public Transform Content;

    List<Button> cells = new List<Button>();
    List<int> keys;
    ArenaUIView arena;

    Button AddCell(string text) {
        GameObject go = Object.Instantiate(CellPrefab);
        go.name = cells.Count.ToString();
        go.transform.SetParent(Content);
        go.transform.Find("Text").GetComponent<Text>().text = text;
        Button cell = go.GetComponent<Button>();
        cells.Add(cell);
        return cell;
    }

    /// <summary>
    /// A cell per user monster key, in that order; a click picks the monster for the team.
    /// </summary>
    public void InitScrollData(List<int> petKeys) {
        keys = petKeys;
        arena = GetComponentInParent<ArenaUIView>();
        for (int i = 0; i < keys.Count; i++) {
            int index = i;
            AddCell(string.Empty).onClick.AddListener(() => arena.OnBagCellClick(index));
        }
        Refresh();
    }

    /// <summary>
    /// Shows each bag cell's monster and marks those in the team being edited.
    /// </summary>
    public void Refresh() {
        for (int i = 0; i < cells.Count; i++) {
            Monster monster = GameManger.Instance.UserMonsters[keys[i]];
            string text = monster.name + " LV " + monster.level;
            if (arena.IsSelected(i)) {
                text += " (in team)";
            }
            cells[i].transform.Find("Text").GetComponent<Text>().text = text;
            cells[i].image.sprite = UIManager.Instance.LoadPetSprite(monster.mid);
        }
    }

    public void InitialArenaTopRank() {
        List<ArenaRankData> ranks = new List<ArenaRankData>(GameManger.Instance.ArenaRankList);
        ranks.Sort(ArenaRankData.CompareByRank);
        foreach (ArenaRankData rank in ranks) {
            AddCell(rank.rank + ". " + rank.name + "  " + rank.star + " stars");
        }
    }

    /// <summary>
    /// A cell per store product; a click buys it.
    /// </summary>
    public void InitialArenaShopData() {
        foreach (ArenaProduct product in GameManger.Instance.shopLists) {
            string productID = product.productID;
            Button cell = AddCell(product.productType + " x" + product.buyNumber + ": " + product.needMoney + " " + product.payType);
            cell.image.sprite = UIManager.Instance.LoadUISprite(product.payType.ToString());
            cell.onClick.AddListener(() => NetManager.Instance.BuyArenaProduct(productID));
        }
    }
}
