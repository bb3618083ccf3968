using UnityEngine;
using IxsaLin;

namespace Beltera {
    /// <summary>
    /// An NPC on the map; a click on it, while the main screen takes touches, opens the fight with it.
    /// </summary>
    public class MapObjectComponent : MonoBehaviour {
        /// <summary>
        /// The NPC's id, a key of GameManger.MapNpcs.
        /// </summary>
        public int mapid;

        void OnMouseUp() {
            if (EventManager.IsValidSlide()) {
                UIManager.Instance.OpenUI(EnumUIType.FightUI, gameObject);
            }
        }
    }
}
