/*
 * Plays audio clips on temporary GameObjects parented to the main camera and fades AudioSource
 * volumes over time. The PlaySound variants load clips from Resources under "Sounds/", build an
 * AudioSource and schedule non-looping ones for destruction. FadeSound adds a SoundObj to the
 * static SoundFaders list, and Update steps each one linearly every frame until it reaches the
 * target volume. SoundInfo links a clip, its source and the host GameObject so that StopSound can
 * find the fader and destroy the right host.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundObject : MonoBehaviour {

	/// <summary>
	/// The list is static, so faders advance only while a SoundObject component is updating, and
	/// each such component's Update advances all of them.
	/// </summary>
	public static List<SoundObj> SoundFaders = new List<SoundObj>();

public static float SoundVolume_Sounds = 1.0f;

public static float SoundVolume_Text = 1.0f;

public static float SoundVolume_Music = 1.0f;

////////////////////////////
public class SoundInfo
{
	public AudioClip clip;
	public AudioSource source;
	public GameObject gObj;
}

public class SoundObj {
	public float StartVol;

	public float FinalVol = 1.0f;
	public float CurrentVol;
	public float TimeScale = 1.0f;
	public float SoundDelta = 1.0f;
	public float  timer;

	public bool bActive;

	public AudioSource source;
	public bool bDestroyWhenFinish;

	public SoundInfo SndInfo;

	public SoundObj() {

	}

	public SoundObj( SoundInfo _SndInfo, float _FinalVol, float _TimeScale, 
		bool bChangeStartVol = false, float _StartVol =  -1, bool _bDestroyWhenFinish = false ) {
		
		// A duration of zero or less sets the volume at once and returns before registering, so no
		// fader is created.
		if( _TimeScale <= 0.0f ) {
			_SndInfo.source.volume = _FinalVol;
			return; 
		}
		
		SndInfo = _SndInfo;

		bDestroyWhenFinish = _bDestroyWhenFinish;
		FinalVol = _FinalVol;
		source = SndInfo.source;
		
		// Only a _StartVol of zero or more, with bChangeStartVol set, overrides the source's
		// volume. Otherwise the fade starts from the source's current volume.
		if( _StartVol >= 0 ) {
			if( bChangeStartVol ) 
			{ source.volume = _StartVol; StartVol = _StartVol; }
			else StartVol = source.volume;
		}
		else StartVol = source.volume;
		
		CurrentVol = source.volume;

		TimeScale = _TimeScale;
		SoundDelta = FinalVol - CurrentVol;
		
		timer = 0;

		SoundFaders.Add( this );
	}
}
////////////////////////////
static void CreateSoundObject( string SoundName ) {
	SoundObj Sound = new SoundObj();
}

public static void SetGlobalVolume( float Vol ) {
	AudioListener.volume = Vol;
}

public static void FadeSound( SoundInfo _SndInfo, float FinalVol, float Interval) {
	if( _SndInfo == null ) {
		return;
	}
	if( _SndInfo.source == null ) {
		return;
	}

	if ( Interval <= 0f) {
		_SndInfo.source.volume = FinalVol;
		return;
	}
	SoundObj so = new SoundObj( _SndInfo, FinalVol, Interval, false, _SndInfo.source.volume );
}
////////////////////////////
	void OnDestroy()
	{
		// Resets the listener volume that SetGlobalVolume may have changed.
		AudioListener.volume = 1.0f;
	}

///////////////////////////////////
// Update is called once per frame
void Update () 
{
	for( int i = SoundFaders.Count-1; i >= 0; i-- ) {
		SoundObj sndObj = SoundFaders[ i ];
		if( sndObj.source == null ) { 
			SoundFaders.RemoveAt( i ); 
			continue; 
		}
		// Volume follows StartVol + timer * SoundDelta. Fading from 1 to 0 over 2 s gives 0.75
		// after 0.5 s, and at timer 1 the volume is set to FinalVol exactly and the fader is
		// removed.
		float TimeScaled = Time.deltaTime / sndObj.TimeScale;
		sndObj.timer += TimeScaled;
			sndObj.CurrentVol = sndObj.StartVol + sndObj.timer * sndObj.SoundDelta;
		if (sndObj.timer < 1.0f) {
			sndObj.source.volume = sndObj.CurrentVol;
		} else {				
			sndObj.source.volume = sndObj.FinalVol;
			sndObj.bActive = false;
			SoundFaders.RemoveAt( i );
			if (sndObj.bDestroyWhenFinish) {
				Destroy(sndObj.SndInfo.gObj);
			}
		}
	}
}
////////////////////////////

public static void AbortSound( SoundInfo SndInfo ) {
	// Matching is by host name, so every playing copy of the same clip under the camera is
	// destroyed. Any fader for those copies is dropped once Update finds its source gone.
	foreach( Transform tr in Camera.main.transform ) {
		if( tr.name == "Audio:" + SndInfo.clip.name ) {
			GameObject.Destroy( tr.gameObject );
		}
	}
}

public static void StopSound( SoundInfo SndInfo ) {
	for( int i = SoundFaders.Count-1; i >= 0; i-- ) {
		SoundObj sndObj = SoundFaders[ i ];
		// Only the first fader for this host is removed before the host is destroyed.
		if( sndObj.SndInfo.gObj == SndInfo.gObj ) {			
			SoundFaders.RemoveAt( i );
			break; 
		}
	}
	Destroy ( SndInfo.gObj );
}

public static bool bSoundExists( string audio_path ) {
	return ( Resources.Load("Sounds/" + audio_path) as AudioClip != null );
}

public static AudioClip PlaySound( string audio_path, 
	float volume = 1, float speed = 1, bool speed_is_time = false, bool loop = false )
{
	if( volume <= 0 ) return null;
    AudioClip AudioTrack = Resources.Load("Sounds/" + audio_path) as AudioClip;

	PlaySound( AudioTrack, volume, speed, speed_is_time, loop );
	return AudioTrack;
}

public static SoundInfo PlaySound_ReturnInfo( string audio_path, 
	float volume = 1, float speed = 1, bool speed_is_time = false, bool loop = false )
{
	SoundInfo info = new SoundInfo();
	if( volume <= 0 ) return null;
    AudioClip AudioTrack = Resources.Load("Sounds/" + audio_path) as AudioClip;
	info.clip = AudioTrack;
	// PlaySound fills in info.gObj, so the returned SoundInfo can later be passed to StopSound or
	// FadeSound.
	info.source = PlaySound( AudioTrack, volume, speed, speed_is_time, loop, info );
	return info;
}

public static AudioSource PlaySound( AudioClip audio_clip, 
	float volume = 1, float speed = 1, bool speed_is_time = false, bool loop = false, SoundInfo Info = null )
{
	if( volume <= 0 ) return null;
	if( audio_clip == null ) {
		return null;
	}
	Camera cam = Camera.main;
	if( cam == null ) {
		return null;
	}
	GameObject go = new GameObject("Audio:" + audio_clip.name);
	if( Info != null ) Info.gObj = go;
	go.transform.parent = cam.transform; 
	go.transform.localPosition = Vector3.zero;
    var source = go.AddComponent<AudioSource>();
    source.clip = audio_clip;
    source.volume = volume;
    // With speed_is_time, the speed argument is the desired duration: a 4 s clip with speed 8 gets
    // pitch 0.5 (4 / 8) and is destroyed after 8.5 s. Otherwise the pitch is speed and the
    // lifetime is clip length / speed plus 0.5 s.
    var length = audio_clip.length / speed;
	if(speed_is_time) {
		float tempSpeed1 = speed;
		speed = length;
		length = tempSpeed1;
	}
	source.loop = loop;
	source.pitch = speed;
    // Looping sources are not scheduled for destruction here, so they keep playing until their
    // host is destroyed, for example by StopSound or AbortSound.
    if (!loop) Destroy(go, length + 0.5f);	
    source.Play();
    return source;
}
}
