using UnityEngine;
using Beltera;

/// <summary>
/// Plays sounds by resource path.
/// </summary>
public class AudioManager {

    public static AudioManager Main = new AudioManager();

    /// <summary>
    /// Plays the clip at the main camera, only while the sound is on.
    /// </summary>
    public void PlayNewSound(string path, bool loop, bool is3D, Transform parent) {
        if (!GameManger.Instance.SoundOn) {
            return;
        }
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>(path), Camera.main.transform.position, 1f);
    }
}
