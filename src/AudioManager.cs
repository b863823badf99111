using UnityEngine;

/// <summary>
/// Plays the sound effects by clip name and holds the background music.
/// </summary>
public class AudioManager : MonoBehaviour {

    public static AudioManager init;

    public AudioSource sfxSource;
    public AudioSource bgmSource;
    public AudioClip[] sfxClips;

    void Awake() {
        init = this;
    }

    public void PlaySFX(string clipName) {
        for (int i = 0; i < sfxClips.Length; i++) {
            if (sfxClips[i].name == clipName) {
                sfxSource.PlayOneShot(sfxClips[i]);
                return;
            }
        }
    }

    public void StopBGM() {
        bgmSource.Stop();
    }
}
