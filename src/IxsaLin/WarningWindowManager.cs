using System;
using UnityEngine;
using UnityEngine.UI;
using Localization;

namespace IxsaLin {
    /// <summary>
    /// Shows one message box at a time under the canvas.
    /// </summary>
    public class WarningWindowManager : DDOLSingleton<WarningWindowManager> {
        /// <summary>
        /// Called by the box's OK button.
        /// </summary>
        public Action onOKBtnClicked;
        Action onCancelBtnClicked;
        GameObject box;

        /// <summary>
        /// Replaces any box shown with a new one; an empty OK label shows "OK".
        /// </summary>
        public void ShowMesasgeBox(WarningMessage message, Action onOk, Action onCancel) {
            RemoveOriginInstance();
            onOKBtnClicked = onOk;
            onCancelBtnClicked = onCancel;
            box = Instantiate(Resources.Load<GameObject>("Prefabs/UI/MessageBox"));
            box.name = "MessageBox";
            box.transform.SetParent(GameObject.Find("Canvas").transform);
            box.transform.Find("Title").GetComponent<Text>().text = message.title;
            box.transform.Find("Content").GetComponent<Text>().text = message.message;

            Button okBtn = box.transform.Find("OkBtn").GetComponent<Button>();
            okBtn.transform.Find("Text").GetComponent<Text>().text = string.IsNullOrEmpty(message.okText) ? LanguageService.Instance.GetLocalizeString("OK") : message.okText;
            okBtn.onClick.AddListener(() => Close(onOKBtnClicked));

            Button cancelBtn = box.transform.Find("CancelBtn").GetComponent<Button>();
            cancelBtn.gameObject.SetActive(message.type == WarningMessage.MessageEnumType.YesOrNoWarning);
            cancelBtn.transform.Find("Text").GetComponent<Text>().text = message.cancelText;
            cancelBtn.onClick.AddListener(() => Close(onCancelBtnClicked));
        }

        /// <summary>
        /// Removes the box, then calls the button's action.
        /// </summary>
        void Close(Action action) {
            RemoveOriginInstance();
            if (action != null) {
                action();
            }
        }

        public void RemoveOriginInstance() {
            if (box != null) {
                Destroy(box);
            }
            box = null;
        }
    }
}
