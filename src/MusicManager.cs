/*
 * Plays background music on one AudioSource and follows ProgressManager.save.isMusic: music starts
 * only when enabled, and MusicOnOff stores and saves the setting. Clips can be chosen by name
 * fragment or cycled, and the volume can be briefly lowered or muted relative to the volume read
 * at Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MusicManager : MonoBehaviour {
    	
	public int cur_track;

	public AudioClip[] backMusic;

	private static MusicManager _instance;

	public static MusicManager Active
	{
		get
		{
			// Falls back to a scene search when Awake has not set the instance yet.
			if (_instance == null)
				_instance = FindObjectOfType<MusicManager>();
			return _instance;
		}
	}
	
	private AudioSource _mainSource;

    private float defVolume = 1f;

    void Awake()
	{
		_instance = GetComponent<MusicManager>();
        _mainSource = GetComponent<AudioSource>();        
	}
	
	void Start ()
    {
        // This volume is the reference that fades and muting return to.
        defVolume = _mainSource.volume;
        if (ProgressManager.save.isMusic) {            
            _mainSource.Play ();
        }
    }

    public bool MusicOnOff(bool state)
    {
        ProgressManager.save.isMusic = state;
        if (ProgressManager.save.isMusic) {
            _mainSource.Play();        
        } else {
            _mainSource.Pause();
        }

        Debug.Log("MusicPlay : " + ProgressManager.save.isMusic);
           
        ProgressManager.SaveData();
        return ProgressManager.save.isMusic;
    }

	/// <summary>
	/// Skips when music is off or the clip is null, and leaves an already assigned clip running
	/// instead of restarting it; without a source the clip plays once at the origin.
	/// </summary>
	public void PlayClip (AudioClip audioClip)
    {
		if(ProgressManager.save.isMusic && audioClip != null)
        {
            Debug.Log("PlayClip " + audioClip.ToString() +" " + audioClip.length);
            if (_mainSource != null)
            {
                if (_mainSource.clip != audioClip)
                {
                    _mainSource.clip = audioClip;
                    _mainSource.Play();
                }
            }
            else
                AudioSource.PlayClipAtPoint(audioClip, Vector3.zero);
        }
	}

    public void PlayClip(string stateName) {
        PlayClip(GetClipByName(stateName));
    }

    public AudioClip GetClipByName(string stateName) {
        if (!string.IsNullOrEmpty(stateName)) {
            // No clip whose name contains stateName, or an empty name, returns null, which PlayClip
            // skips.
            return backMusic.FirstOrDefault((AudioClip clip) => {
                return clip.ToString().Contains(stateName);
            });
        }
        return null;
    }
    /// <summary>
    /// Wraps to 0 after the last clip, so with 3 clips track 2 goes to 0.
    /// </summary>
    public void NextMusic()
	{
		cur_track ++;
		if(cur_track >= backMusic.Length)
		{
			cur_track = 0;
		}

		_mainSource.clip = backMusic[cur_track];
		_mainSource.Play ();
    }

  public bool IsPlaying()
    {
        return _mainSource.isPlaying;        
    }

    public void Stop()
    {
        _mainSource.Stop();
    }

    public void FadeForTime(float _time)
    {
        // Muted music (volume 0) stays muted.
        if (ProgressManager.save.isMusic && _mainSource.volume != 0) {            
            StopAllCoroutines();
            StartCoroutine(FadeDuringTime(_time));
        }
    }

    /// <summary>
    /// Lowers to 30 percent of the reference volume for 80 percent of the given time, so 5 seconds
    /// gives 4 seconds at reduced volume.
    /// </summary>
    private IEnumerator FadeDuringTime(float _time)
    {
        _mainSource.volume = 0.3f * defVolume;
        yield return new WaitForSeconds(_time * 0.8f);        
        _mainSource.volume = defVolume;
    }

    /// <summary>
    /// Muting acts only at the reference volume and unmuting only from 0, so a source mid-fade is
    /// left alone by either call.
    /// </summary>
    public void Mute(bool isMute)
    {
        if (isMute) {
            if(_mainSource.volume == defVolume)
                _mainSource.volume = 0;
        } else {
            if(_mainSource.volume == 0)
                _mainSource.volume = defVolume;
        }
    }
}
