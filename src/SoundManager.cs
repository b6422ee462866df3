/*
 * Plays named sound effects from the sounds list, and only while the saved sound setting is on.
 * Clips are looked up by a substring of their name and played as one-shots on this object's
 * AudioSource, or at the world origin when it has none. PlayGoodSound lets one voice line play at
 * a time, and PlayRandomGoodSound cycles through four of them in a fixed order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

class SoundManager : MonoBehaviour {

    private static SoundManager _instance;

    public List<AudioClip> sounds;

    public static SoundManager Active {
        get {
            if (_instance == null) {
                // Active falls back to a scene search when Awake has not yet stored the instance.
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    AudioSource[] _audioSources;
    AudioClip[] _audioClips;
    AudioSource _mainSource;

    void Awake() {
        _instance = GetComponent<SoundManager>();
        _mainSource = GetComponent<AudioSource>();
        _audioSources = GetAudioSources();
        _audioClips = GetAudioClips();
    }

    public void Init() {

    }

    public bool GetSoundStatus() {
        return ProgressManager.save.isSound;
    }

    public bool SoundOnOff(bool state) {
        ProgressManager.save.isSound = state;
        Debug.Log("SoundPlay : " + ProgressManager.save.isSound);
        ProgressManager.SaveData();
        return ProgressManager.save.isSound;
    }

    public void PlayClip(AudioClip audioClip) {
        if (ProgressManager.save.isSound && audioClip != null) {
            Debug.Log("PlayClip " + audioClip + " " + audioClip.length);
            if (_mainSource != null) {
                _mainSource.PlayOneShot(audioClip);
            } else {
                AudioSource.PlayClipAtPoint(audioClip, Vector3.zero);
            }
        }
    }

    public void PlayClip(string stateName) {
        PlayClip(GetClipByName(stateName));
    }

    public void PlaySource(AudioSource audioSource) {
        if (!ProgressManager.save.isSound || _audioSources == null || audioSource.isPlaying) return;
        foreach (var source in _audioSources.Where(source => source != null)) {
            source.Stop();
        }

        audioSource.Play();
    }

    AudioClip[] GetAudioClips() {
        return sounds.ToArray();
    }

    AudioSource[] GetAudioSources() {
        // Collects every private instance field of type AudioSource through reflection; these are
        // the sources PlaySource stops before playing another.
        return GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(field => field.FieldType == typeof(AudioSource)).Select(field => field.GetValue(this) as AudioSource).ToArray();
    }

    AudioClip GetClipByName(string stateName) {
        // First throws when no clip name contains stateName. A short name can also match a longer
        // clip name, so the first match in list order wins.
        return string.IsNullOrEmpty(stateName) ? null : _audioClips.First(clip => clip.ToString().Contains(stateName));
    }


    bool isPlayGoodSound;
    int GoodSoundNum = 0;

    public void PlayGoodSound(string _clipName) {
        if (isPlayGoodSound)
            return;

        isPlayGoodSound = true;
        PlayClip(_clipName);
        // isPlayGoodSound stays set for the clip's length, so calls during that time are dropped.
        Invoke("EndGoodSound", GetClipByName(_clipName).length);
    }

    public void PlayRandomGoodSound() {
        string[] _clipnames = {"voice_tasty", "voice_delicious", "voice_yummy", "voice_fancy_cake"};
        // Clips play in list order and wrap, so after the fourth the index returns to 0.
        PlayGoodSound(_clipnames[GoodSoundNum]);
        GoodSoundNum++;
        if (GoodSoundNum >= _clipnames.Length) GoodSoundNum = 0;
    }

    public void EndGoodSound() {
        isPlayGoodSound = false;
    }

    public void PlayButtonClick() {
        PlayClip("button_click");
    }
    public void PlayWithMusicFade(string _clipName) {
        var ac = GetClipByName(_clipName);
        if (ac != null) {
            MusicManager.Active.FadeForTime(ac.length);
            PlayClip(ac);
        }
    }
}
