/*
 * Loads the UI sound clips from the Resources Audio folder in Awake and plays them at the main
 * camera's position when sound is on. Callers choose a clip by enum value, which also serves as
 * its index into the loaded array.
 */
using UnityEngine;

namespace IxsaLin
{
    /// <summary>
    /// UI界面的声音有关
    /// </summary>
	public class UIAudioManager : DDOLSingleton<UIAudioManager> {
        private AudioClip[] UIClips = null;

        /// <summary>
        /// The order must match UIAudioType: ButtonClick_01 is index 0 and CatchSucc is index 7.
        /// </summary>
        private string[] audioNames = new string[]{
            "buttonClick","damage","useball","usecandy","punch","fightSuc","fightFail","caught"
        };

        public enum UIAudioType {
            ButtonClick_01,
            Damage,
            ThrowBall,
            ThrowCandy,
            Punch,
            FightSucc,
            FightFail,
            CatchSucc,
            /// <summary>
            /// A marker with no clip behind it, which PlayUISound ignores.
            /// </summary>
            Last
        };

        private void Awake() {
            UIClips = new AudioClip[audioNames.Length];

            for (int i = 0; i < audioNames.Length; i++) {
                UIClips[i] = Resources.Load<AudioClip>("Audio/" + audioNames[i]);
            }
        }

        public void PlayUISound(UIAudioType audioType, float volume = 0.15f) {
            if (!Singleton<Beltera.GameManger>.Instance.SoundOn || audioType == UIAudioType.Last)
                return;

            AudioSource.PlayClipAtPoint(UIClips[(int)audioType], Camera.main.transform.position, volume);
        }

        /// <summary>
        /// 当UI按钮点击的时候，播放一小下声音
        /// </summary>
        public void OnButtonClick() {
			// This is quieter than the 0.15 default that other UI sounds use.
			PlayUISound (UIAudioType.ButtonClick_01,0.05f);
		}
    }
}
