using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IxsaLin {
    /// <summary>
    /// Opens and closes the screens under the canvas, and loads the UI's sprites.
    /// </summary>
    public class UIManager : Singleton<UIManager> {
        /// <summary>
        /// The open screens, the top one last.
        /// </summary>
        List<KeyValuePair<EnumUIType, GameObject>> screens = new List<KeyValuePair<EnumUIType, GameObject>>();

        /// <summary>
        /// When set, closing a screen refreshes the labels of the screens still open.
        /// </summary>
        public bool UpdateUserInfo;

        /// <summary>
        /// The top open screen.
        /// </summary>
        public EnumUIType CurrentUI {
            get {
                // Screens of an unloaded scene are gone.
                screens.RemoveAll(s => s.Value == null);
                return screens.Count > 0 ? screens[screens.Count - 1].Key : EnumUIType.MainUI;
            }
        }

        /// <summary>
        /// Makes the screen from its prefab and hands the params to its SetUI before Start.
        /// </summary>
        public void OpenUI(EnumUIType type, params object[] uiParams) {
            GameObject go = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/" + type));
            go.name = type.ToString();
            go.transform.SetParent(GameObject.Find("Canvas").transform);
            go.transform.localPosition = Vector3.zero;
            BaseUI ui = go.GetComponent<BaseUI>();
            if (ui != null) {
                ui.SetUIParams(uiParams);
            }
            screens.Add(new KeyValuePair<EnumUIType, GameObject>(type, go));
        }

        public void CloseUI(EnumUIType type) {
            int index = screens.FindLastIndex(s => s.Key == type);
            if (index < 0) {
                return;
            }
            Object.Destroy(screens[index].Value);
            screens.RemoveAt(index);
            if (UpdateUserInfo) {
                UpdateUserInfo = false;
                UpdateUserDataLabels();
            }
        }

        /// <summary>
        /// Shows the player's data again on every open screen.
        /// </summary>
        public void UpdateUserDataLabels() {
            screens.RemoveAll(s => s.Value == null);
            foreach (KeyValuePair<EnumUIType, GameObject> screen in screens.ToArray()) {
                BaseUI ui = screen.Value.GetComponent<BaseUI>();
                if (ui != null) {
                    ui.UpdateUserDataLabels();
                }
            }
        }

        public Sprite LoadUISprite(string name) {
            return Resources.Load<Sprite>("UI/" + name);
        }

        public Sprite LoadPetSprite(int id) {
            return LoadPetSprite(PetDefine.GetSecurPetFileName(id));
        }

        public Sprite LoadPetSprite(string file) {
            return Resources.Load<Sprite>("Pets/" + file);
        }

        /// <summary>
        /// Shows a text over the screen for two seconds.
        /// </summary>
        public void ShowLabelWarning(string text, Color color = default(Color)) {
            GameObject go = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/LabelWarning"));
            go.name = "LabelWarning";
            go.transform.SetParent(GameObject.Find("Canvas").transform);
            Text label = go.GetComponent<Text>();
            label.text = text;
            // The default color (all zero) keeps the prefab's color.
            if (color.a > 0) {
                label.color = color;
            }
            Object.Destroy(go, 2f);
        }
    }
}
