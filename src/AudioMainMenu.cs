/*
 * Loops the main menu clip at the stored music volume, restarting it whenever the source stops.
 */
using UnityEngine;



public class AudioMainMenu : MonoBehaviour
{

  public AudioSource Audio;
  public AudioClip MainMenuClip;

  void Start()
  {
    Audio.volume = AppState.musicVolume;
  }

  void Update()
  {
    if (!Audio.isPlaying)
    {
      Audio.clip = MainMenuClip;
      Audio.Play();
    }
  }

}
