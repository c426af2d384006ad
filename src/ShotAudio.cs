/*
 * Plays shop and touch clips through one UI source at the current sound volume. Assigning a clip
 * cuts off the previous one.
 */
using UnityEngine;

public class ShotAudio : MonoBehaviour
{
  public AudioClip ShopClip;
  public AudioClip TouchClip;
  public AudioSource AudioUi;

  public void ShopSound()
  {
    AudioUi.clip = ShopClip;
    AudioUi.volume = AppState.soundVolume;
    AudioUi.Play();
  }

  public void TouchSound()
  {
    AudioUi.clip = TouchClip;
    AudioUi.volume = AppState.soundVolume;
    AudioUi.Play();
  }
}
