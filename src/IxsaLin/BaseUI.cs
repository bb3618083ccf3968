using UnityEngine;

namespace IxsaLin {
    /// <summary>
    /// A screen opened by UIManager.
    /// </summary>
    public abstract class BaseUI : MonoBehaviour {
        public abstract EnumUIType GetUIType();

        /// <summary>
        /// Takes the params of OpenUI, before Start.
        /// </summary>
        protected virtual void SetUI(params object[] uiParams) { }

        public void SetUIParams(params object[] uiParams) {
            SetUI(uiParams);
        }

        /// <summary>
        /// Shows the player's data again.
        /// </summary>
        public virtual void UpdateUserDataLabels() { }
    }
}
