/*
 * Plays background music through one source and switches it and a set of effect sources on or off
 * by the bgm and sfx flags in SaveData._current. ChangeBGM remembers the clip it replaces, so
 * ChangeBGMLastClip swaps back to it, and a second call swaps forward again.
 */
using UnityEngine;

public class AudioControl : MonoBehaviour {

    #region Audios
    [Header("Audios")]
    public AudioClip menuBGM;
    public AudioClip battleBGM;
    public AudioClip charSelectBGM;
    public AudioClip shopBGM;
    public AudioClip WinJinggle;
    public AudioClip LoseJinggle;
    #endregion

    #region Audio Sources
    public AudioSource BGMsource;
    public AudioSource[] SFXsource;
    #endregion

    public AudioClip lastClip;
    // Use this for initialization
    void Start () {
	
	}

    public void RefreshBGM() {
        if (!SaveData._current.bgm) {
            BGMsource.Stop();
        }
        else {
            BGMsource.Play();
        }
    }

    public void ChangeBGM(AudioClip bgm, bool isLoop = true) {
        // Asking for the clip already assigned returns here, so the track neither restarts nor
        // overwrites lastClip.
        if(BGMsource.clip == bgm) {
            return;
        }
        BGMsource.Stop();
        lastClip = BGMsource.clip;
        BGMsource.clip = bgm;
        BGMsource.loop = isLoop;
        // With bgm off, the new clip is assigned but not started; RefreshBGM plays it once the
        // flag is on.
        if (!SaveData._current.bgm) {
            return;
        }
        BGMsource.Play();
    }
    public void ChangeBGMLastClip() {
        ChangeBGM(lastClip);
    }
    public void CheckSFX() {
        // Each source is stopped and muted first, then unmuted and replayed only while sfx is on.
        for (int i = 0; i < SFXsource.Length; i++) {
            SFXsource[i].mute = true;
            SFXsource[i].Stop();

            if (!SaveData._current.sfx) {
                
            }
            else {
                SFXsource[i].mute = false;
                SFXsource[i].Play();
            }
        }
    }
}
