/*
 * Builds the level buttons of the task map by filling a list of local positions and then
 * instantiating one button per position under this object. Each button gets its level number and
 * flags relative to TaskMapManager's current level, so Load must run after that level is set.
 */
using System.Collections.Generic;
using UnityEngine;
using IxsaLin;
using Beltera;

public class TaskDataLoader : MonoBehaviour {

    public GameObject TaskMapItemPrefab;
    List<Vector2> MapDataLists;
    float offset = 19f;
    int totalLevel = 45;
    int loadedLevel = 15;

    public void Load() {
        MapDataLists = new List<Vector2>();
        LoadTaskButtonsPos();
        CreateButtons();
    }


    private void CreateButtons() {
        int level = TaskMapManager.Instance.CurLevel;
        for (int i = 0; i < MapDataLists.Count; i++) {
            GameObject go = GameObject.Instantiate(TaskMapItemPrefab);
            go.transform.SetParent(transform);
            ///偏移值
            go.transform.localPosition = MapDataLists[i];
            //设置item level信息
            go.name = (i + 1).ToString();
            // Flags passed: level below current, level equal to current, and level a multiple of
            // five.
            go.GetComponent<TaskMapItem>().SetData(i + 1, (i + 1 < level), i + 1 == level, (i + 1) % 5 == 0);
        }
    }

    private void LoadTaskButtonsPos() {
        MapDataLists.Clear();
        //前15关
        MapDataLists.Add(new Vector2(-1.68f, -8f));
        MapDataLists.Add(new Vector2(-0.29f, -6.7f));
        MapDataLists.Add(new Vector2(1.47f, -5.5f));

        MapDataLists.Add(new Vector2(0.8f, -3.47f));
        MapDataLists.Add(new Vector2(-1.51f, -3.46f));
        MapDataLists.Add(new Vector2(-3.44f, -2.28f));

        MapDataLists.Add(new Vector2(-3.44f, -0.11f));
        MapDataLists.Add(new Vector2(-1.21f, 0.52f));
        MapDataLists.Add(new Vector2(1.4f, 0.53f));

        MapDataLists.Add(new Vector2(3.77f, 1.74f));
        MapDataLists.Add(new Vector2(3.73f, 4.96f));
        MapDataLists.Add(new Vector2(3.09f, 6.61f));

        MapDataLists.Add(new Vector2(0.76f, 6.61f));
        MapDataLists.Add(new Vector2(-0.93f, 6.65f));
        MapDataLists.Add(new Vector2(-1.65f, 8.16f));
        //以15个为一组，offset 为偏移量 
        for (int i = 0; i < (totalLevel - loadedLevel); i++) {
            // The list grows while it is read, so entries 15 to 29 copy entries 0 to 14 raised by
            // 19, and entries 30 to 44 copy entries 15 to 29, raised by 38 in total; level 16 sits
            // at (-1.68, 11).
            Vector2 nextVec = new Vector2(MapDataLists[i].x, MapDataLists[i].y + offset);
            MapDataLists.Add(nextVec);
        }
    }



}
