/*
 * Maps event values to particle systems and plays them either at once or through a first-in,
 * first-out queue that Update drains. When the current set's waitSec has run out, HandleQueue
 * stops the playing set, adds one to its playedCount and starts the next queued set. Playback
 * either toggles the GameObject's active state, using the playOnAwake flags that Awake prepares,
 * or calls ParticleSystem Play and Stop. Direct plays use the same playing and _nextFXTime fields
 * as the queue, so they hold back the next dequeue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FXController : MonoBehaviour
{
	// всегда запускать последний вызванный эффект, обрывая игранные
	public bool BreakPlaying = false;
	/// <summary>
	/// Awake prepares the systems for the mode set here, so changing it later leaves them set up
	/// for the other mode.
	/// </summary>
	public bool useSetActive = true;
	public bool playChildren = true;
	public FXSet[] fxList = new FXSet[0];
	public bool resetOnDisable = true;
	/// <summary>
	/// This is an absolute Time.time value. Every play method sets it to the start time plus the
	/// set's waitSec.
	/// </summary>
	private float _nextFXTime;
	private Queue<FXSet> _queue = new Queue<FXSet>();
	public FXSet playing { get; private set; }
	public FXSet lastPlayed { get; private set; }
	public FXSet lastInQueue { get; private set; }
	/// <summary>
	/// Clamped at zero. For example, _nextFXTime 12.5 at Time.time 10 gives 2.5.
	/// </summary>
	public float timeRestToNextFX 
	{ 
		get 
		{ 
			if ( Time.time < _nextFXTime ) return _nextFXTime - Time.time;
			return 0; 
		} 
	}

	public bool CheckForPlaying ( FXEvents ev ) 
	{
		if ( playing != null && playing.ev == ev ) return true;
		return false;
	}

	public bool CheckForLastPlayed ( FXEvents ev ) 
	{
		if ( lastPlayed != null && lastPlayed.ev == ev ) return true;
		return false;
	}

	public bool CheckForLastInQueue ( FXEvents ev ) 
	{
		if ( lastInQueue != null && lastInQueue.ev == ev ) return true;
		return false;
	}
	
	public void PlayEvent ( FXEvents ev ) 
	{
		// The previous playing set is replaced without being stopped, so HandleQueue will never
		// hide or count it.
		playing = GetFXByEvent( ev );
		if ( playing != null )
		{
			if ( useSetActive ) playing.fx.gameObject.SetActive( true );
			else playing.fx.Play( playChildren );
			_nextFXTime = Time.time + playing.waitSec;
		}
	}

	public void StopEvent ( FXEvents ev ) 
	{
		// Only lastPlayed is updated. playing and playedCount stay as they are, so HandleQueue
		// still stops and counts a matching current set later.
		lastPlayed = GetFXByEvent( ev );
		if ( lastPlayed != null )
		{
			if ( useSetActive ) lastPlayed.fx.gameObject.SetActive( false );
			else lastPlayed.fx.Stop( playChildren );
		}
	}

	public void PlayEventAtPosition ( FXEvents ev, Vector3 pos ) 
	{
		playing = GetFXByEvent( ev );
		if ( playing != null )
		{
			playing.fx.gameObject.transform.position = pos;
			if ( useSetActive ) playing.fx.gameObject.SetActive( true );
			else playing.fx.Play( playChildren );
			_nextFXTime = Time.time + playing.waitSec;
		}
	}

	public void AddEventToQueue ( FXEvents ev, bool allowRepeat = true ) 
	{
		// With allowRepeat false, an event equal to the last one queued since Reset is skipped.
		// Queuing A, A gives one entry, while A, B, A gives three.
		if ( allowRepeat || lastInQueue == null || lastInQueue.ev != ev ) 
		{
			// An event missing from fxList sets lastInQueue to null, which lets the next call
			// through the repeat check.
			lastInQueue = GetFXByEvent( ev );
			if ( lastInQueue != null ) _queue.Enqueue( lastInQueue );
		}
	}

	public void AddToQueue ( FXEvents ev, bool allowRepeat = true ) 
	{
		AddEventToQueue( ev, allowRepeat );
	}

	public void AddSetToQueue ( FXSet set, bool allowRepeat = true ) 
	{
		// The set needn't appear in fxList and is queued exactly as given.
		if ( allowRepeat || lastInQueue == null || lastInQueue.ev != set.ev ) 
		{
			lastInQueue = set;
			if ( lastInQueue != null ) _queue.Enqueue( lastInQueue );
		}
	}

	public bool CanBePlayed ( FXEvents ev ) 
	{
		if ( fxList.Length > 0 ) 
		{
			foreach( FXSet set in fxList ) 
			{
				if ( set.ev == ev ) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The count grows only when StopPlaying ends a set, and an unknown event gives 0.
	/// </summary>
	public int GetPlayedCount ( FXEvents ev ) 
	{
		int count = 0;
		FXSet set = GetFXByEvent( ev );
		if ( set != null ) count = set.playedCount;
		return count;
	}

	public bool GetEverPlayed ( FXEvents ev ) 
	{
		if ( GetPlayedCount ( ev ) > 0 ) return true;
		return false;
	}

	/// <summary>
	/// Returns the first match in list order, so event lookups never reach later duplicates.
	/// </summary>
	private FXSet GetFXByEvent ( FXEvents ev ) 
	{
		foreach ( FXSet set in fxList ) 
		{
			if ( set.ev == ev ) return set;
		}
		return null;
	}

	private void HandleQueue () 
	{
		if ( Time.time > _nextFXTime ) 
		{
			// This runs on every elapsed frame, even with an empty queue, so a direct play also
			// ends after its waitSec.
			StopPlaying();
			if ( _queue.Count > 0 ) PlayFXSet( _queue.Dequeue() );
		}
	}

	public void PlayFXSet ( FXSet set ) 
	{
		playing = set;
		if ( useSetActive ) playing.fx.gameObject.SetActive( true );
		else playing.fx.Play( playChildren );
		_nextFXTime = Time.time + set.waitSec;
	}

	private void StopFXSet ( FXSet set ) 
	{
		if ( set == null ) return;
		lastPlayed = set;
		// StopPlaying is the only caller and passes playing, so the hidden object is the one being
		// stopped.
		if ( useSetActive ) playing.fx.gameObject.SetActive( false );
		else if ( BreakPlaying ) lastPlayed.fx.Stop( playChildren );
	}

	private void StopPlaying () 
	{
		if ( playing != null ) 
		{
			StopFXSet( playing );
			playing.playedCount++;
			playing = null;
		}
	}

	/// <summary>
	/// StopPlaying sets lastPlayed again to the stopped set and adds one to its count, and the loop
	/// below then zeroes all counts.
	/// </summary>
	private void Reset () 
	{
		lastPlayed = null;
		StopPlaying();
		lastInQueue = null;
		_queue.Clear();
		foreach( FXSet set in fxList ) 
		{
			set.playedCount = 0;
		}
	}

	/// <summary>
	/// Recurses only through children that have a ParticleSystem, so descendants below a child
	/// without one are not visited.
	/// </summary>
	private void SetPlayOnAwake ( ParticleSystem fx, bool val )
	{
		fx.playOnAwake = val;
		if ( fx.transform.childCount > 0 ) 
		{
			for ( int i = 0; i < fx.transform.childCount; i++ )
			{
				ParticleSystem p = fx.transform.GetChild( i ).particleSystem;
				if ( p != null ) SetPlayOnAwake( p, val );
			}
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
		// disable playing fx, perform one pass fot single fx
		if ( useSetActive ) 
		{
			foreach( FXSet set in fxList ) 
			{
				// With playOnAwake on, each SetActive(true) restarts the system from the
				// beginning.
				SetPlayOnAwake( set.fx, true );
				set.fx.gameObject.SetActive( false );
			}
		}
		else // enable on play, use single pass
		{
			foreach( FXSet set in fxList ) 
			{
				// Objects stay active but silent until Play is called.
				SetPlayOnAwake( set.fx, false );
				set.fx.gameObject.SetActive( true );
			}
		}
	}
}

/// <summary>
/// Unity serializes fields but not properties, so entries made in the inspector start with
/// playedCount 0.
/// </summary>
[System.Serializable]
public class FXSet
{
	public FXEvents ev;
	public ParticleSystem fx;
	public float waitSec;
	public int playedCount { get; set; }

	public FXSet ( FXEvents ev, ParticleSystem fx, float waitSec )
	{
		this.ev = ev;
		this.fx = fx;
		this.waitSec = waitSec;
		playedCount = 0;
	}

	public FXSet ( FXEvents ev, GameObject fxGO, float waitSec ) : this( ev, fxGO.particleSystem, waitSec ) {}
	/// <summary>
	/// waitSec defaults to the system's duration, so the queue moves on after one cycle.
	/// </summary>
	public FXSet ( FXEvents ev, ParticleSystem fx ) : this( ev, fx, fx.duration ) {}
	public FXSet ( FXEvents ev, GameObject fxGO ) : this( ev, fxGO.particleSystem, fxGO.particleSystem.duration ) {}
	public FXSet () : this( FXEvents.Null, new ParticleSystem(), 0 ) {}
}
