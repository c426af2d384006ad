/*
 * Plays background tracks in list order. For boss transitions it first fades the volume out, then
 * switches to the boss clip or stops. Update runs the fades, then starts the next track whenever
 * nothing is playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
  public List<AudioClip> BackgroungMusic;
  public AudioClip BossClip;
  public AudioSource Audio;
  private bool _bossIn;
  private bool _bossOut;
  private float _volume;

  private int _idMusic = 0;

  void Start()
  {
    _volume = AppState.musicVolume;
    Audio.volume = _volume;
  }

  void Update()
  {
    if (_bossIn)
    {
      if (_volume > 0.01f)
      {
        // Each frame closes 3·deltaTime of the gap to zero; at 60 fps that is 5%, so a volume of
        // 1.0 falls below 0.01 after about 90 frames.
        _volume = Mathf.Lerp(_volume, 0f, Time.deltaTime * 3f);
        Audio.volume = _volume;
      }
      else
      {
        _bossIn = false;
        Audio.volume = AppState.musicVolume;
        _volume = AppState.musicVolume;
        Audio.clip = BossClip;
        Audio.Play();
      }
    }

    if (_bossOut)
    {
      if (_volume > 0.01f)
      {
        _volume = Mathf.Lerp(_volume, 0f, Time.deltaTime * 3f);
        Audio.volume = _volume;
      }
      else
      {
        _bossOut = false;
        Audio.volume = AppState.musicVolume;
        _volume = AppState.musicVolume;
        // Stopping lets PlayBackgroundMusic resume the track list on the next check.
        Audio.Stop();
      }
    }

    PlayBackgroundMusic();
  }

  public void PlayBackgroundMusic()
  {
    if (!Audio.isPlaying)
    {
      // Past the last track the index returns to 0 without playing, so the first track starts one
      // frame later.
      if (_idMusic < BackgroungMusic.Count)
      {
        Audio.clip = BackgroungMusic[_idMusic++];
        Audio.Play();
          }
          else
          {
            _idMusic = 0;
          }
    }
  }

  void BossInScene()
  {
    _bossIn = true;
  }

  void BossOutScene()
  {
    _bossOut = true;
  }

  public void StopMusic()
  {
    Audio.Stop();
  }
}
