/*
 * Plays queued audio sets one after another through the AudioSource on the same object. AddToQueue
 * looks up the set for an event and enqueues it. Each frame HandleQueue waits until the current
 * clip's length has passed, then counts that set as played and starts the next one. The next clip
 * is picked at random and played at AppState.soundVolume. When resetOnDisable is set, disabling
 * clears the queue and all played counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioController : MonoBehaviour
{
	public AudioSet[] audioList = new AudioSet[0];
	public bool resetOnDisable = true;
	private float _nextAudioTime;
	private Queue<AudioSet> _queue = new Queue<AudioSet>();
	private AudioSource _source;
	public AudioSet playing { get; private set; }
	public AudioSet lastInQueue { get; private set; }

	public bool CheckForPlaying ( AudioEvent ev ) 
	{
		if ( playing != null && playing.ev == ev ) return true;
		return false;
	}

	public void AddToQueue ( AudioEvent ev, bool allowRepeat = true ) 
	{
		// With allowRepeat false, an event equal to the last one enqueued is skipped, even if it
		// has already finished. An event with no set leaves lastInQueue null, so the next call
		// always passes.
		if ( allowRepeat || lastInQueue == null || lastInQueue.ev != ev ) 
		{
			lastInQueue = GetAudioByEvent( ev );
			if ( lastInQueue != null ) _queue.Enqueue( lastInQueue );
		}
	}

	public bool CanBePlayed ( AudioEvent ev ) 
	{
		return GetAudioByEvent( ev ) != null;
	}

	public bool GetEverPlayed ( AudioEvent ev ) 
	{
		AudioSet set = GetAudioByEvent( ev );
		if ( set != null && set.playedCount > 0 ) return true;
		return false;
	}

	private AudioSet GetAudioByEvent ( AudioEvent ev ) 
	{
		foreach ( AudioSet set in audioList ) 
		{
			// If several sets share an event, the first in audioList wins.
			if ( set.ev == ev ) return set;
		}
		return null;
	}

	private void HandleQueue () 
	{
		// _nextAudioTime starts at 0, so the first queued set starts on the next frame.
		if ( Time.time > _nextAudioTime ) 
		{
			StopPlaying();
			if ( _queue.Count > 0 ) PlayAudioSet( _queue.Dequeue() );
		}
	}

	private void PlayAudioSet ( AudioSet set ) 
	{
		playing = set;
		AudioClip clip = set.clips[Random.Range( 0, set.clips.Length )];
		_source.clip = clip;
		_source.volume = AppState.soundVolume;
		_source.Play();
		_nextAudioTime = Time.time + clip.length;
	}

	private void StopPlaying () 
	{
		// The check on playing means a finished set is counted only once, even though this runs on
		// every frame after its clip ends.
		if ( playing != null ) 
		{
			playing.playedCount++;
			playing = null;
		}
	}

	private void Reset () 
	{
		StopPlaying();
		lastInQueue = null;
		_queue.Clear();
		foreach( AudioSet set in audioList ) 
		{
			set.playedCount = 0;
		}
	}

	void Update ()
	{
		HandleQueue();
	}

	void OnDisable () 
	{
		if ( resetOnDisable ) Reset();
	}

	void Awake () 
	{
		_source = GetComponent<AudioSource>();
	}
}

[System.Serializable]
public class AudioSet
{
	public AudioEvent ev;
	public AudioClip[] clips = new AudioClip[0];
	public int playedCount { get; set; }
}
