/*
 * Moves Unity GameObjects toward a target over time. Each constructor call records the start data
 * and adds the instance to the static MovObjects list. Each call to the static Move advances every
 * entry in that list by one frame of unscaled time. An entry works in one of three ways: it steps
 * along the Trajectory array one point per call, it adds a world-space shift to the object, or it
 * writes an offset into MouseCommons.MOUSE_COMMONS.AdditionalShift instead of moving the object.
 * When an entry's timer reaches 1, Move snaps it to its end state and takes it out of the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace EngineObjects
{
public class MovingObj
{
	public GameObject gObj;
	public Vector3 FinalPos;
	
	public float timer;
	public Vector3 shift;

	public Vector3 CorrectionShift;

	public bool bMoving;
	public bool bItIsLocalShift;
	public bool bWaypointFollowing;
	public bool bLockWhenFinish;
	public bool bPullToMouse;
	
	public int WaypointCntr;
	public bool bBadObject;

	/// <summary>
	/// TimeScale is the duration in seconds. Move adds unscaledDeltaTime / TimeScale to timer each
	/// frame, so TimeScale 2 at 0.016 s per frame adds 0.008 and reaches 1 after 125 frames.
	/// </summary>
	public float TimeScale = 1.0f;
	public static float TimeDelta;
	public static bool bNullObjMet = false;

	public bool bDeleteWhenFinish = true;

	public static List<MovingObj> MovObjects = null;

	public string name;

	/// <summary>
	/// The constructor leaves Trajectory, nPointsInTrajectory and bWaypointFollowing unset, so
	/// waypoint mode starts only when they are assigned on an instance that is already registered.
	/// </summary>
	public Vector3 [] Trajectory;
	public int nPointsInTrajectory;	

	public MovingObj( GameObject _gObj, Vector3 _FinalPos, bool _bItIsLocalShift,
		bool _bDeleteWhenFinish=false, float _TimeScale=1.0f,
		bool _bLockWhenFinish = false, bool _bPullToMouse = false )
	{
		
		// A null object returns before registration, so Move never sees this instance.
		if( _gObj == null ) return;
		if( MovObjects == null ) MovObjects = new List<MovingObj> ();

		this.name = _gObj.name;
		this.TimeScale = _TimeScale;
		this.FinalPos = _FinalPos;
		this.gObj = _gObj;
		this.bLockWhenFinish = _bLockWhenFinish;
		this.bDeleteWhenFinish = _bDeleteWhenFinish;
		this.bPullToMouse = _bPullToMouse;
	
		bItIsLocalShift = _bItIsLocalShift;
		Vector3 currPos;
		if( !bItIsLocalShift ) currPos = gObj.transform.position;
		else currPos = gObj.transform.localPosition;
		this.bMoving = true;
		this.timer = 0.0f;
		shift = FinalPos - currPos;
		// In local-shift mode the target itself is the offset, and it replaces the difference
		// computed just above.
		if( bItIsLocalShift ) shift = FinalPos;
		// Pull-to-mouse starts from the world-space vector between the object and the mouse. It
		// also resets the shared AdditionalShift to zero so that accumulation starts fresh.
		if( bPullToMouse ) {
			shift = Camera.main.ScreenToWorldPoint( Input.mousePosition ) - gObj.transform.position;
			CorrectionShift = FinalPos;
			MouseCommons.MOUSE_COMMONS.AdditionalShift = Vector3.zero;
		}
		MovObjects.Add( this );
	}

	public static void CreateMovingObject( GameObject _gObj, Vector3 _FinalPos,
	 	bool _bItIsLocalShift = false, bool _bDeleteWhenFinish = false, float _TimeScale = 1.0f,
		bool _bLockWhenFinish = false, bool _bPullToMouse = false ) 
	{
		MovingObj mObj = new MovingObj( _gObj, _FinalPos, _bItIsLocalShift, 
			_bDeleteWhenFinish, _TimeScale, _bLockWhenFinish, _bPullToMouse );
	}

	public static void ClearList() {
		if( MovObjects != null ) MovObjects.Clear ();
	}

	public static void Move() {
		if( MovObjects == null ) return;
		if( MovObjects.Count == 0 ) return;

		TimeDelta = UnityEngine.Time.unscaledDeltaTime;

		// Iterating backward keeps the indices valid while entries are removed inside the loop.
		for( int i = MovObjects.Count - 1; i >= 0; i-- ) {
			MovingObj mObj = MovObjects[ i ];
			// A destroyed GameObject compares equal to null in Unity, so its entry is dropped and
			// bNullObjMet is set.
			if( mObj.gObj == null ) { 
				bNullObjMet = true;  
				int idx = MovObjects.IndexOf( mObj );
				MovObjects.RemoveAt( idx );
				continue;
			}
		
			if (!mObj.bBadObject) {
				// Waypoint mode places the object on exactly one point per call, whatever time has
				// passed. After the last point, timer is set to 1 so the finishing block runs in
				// the same call.
				if (mObj.bWaypointFollowing) {
					if(!mObj.bItIsLocalShift) {
						mObj.gObj.transform.position =  mObj.Trajectory[ mObj.WaypointCntr ];
					} else {
						mObj.gObj.transform.localPosition = mObj.Trajectory[ mObj.WaypointCntr ];
					}
					mObj.WaypointCntr++; 
					if( mObj.WaypointCntr >= mObj.nPointsInTrajectory ) { 
						mObj.bWaypointFollowing = false; 
						mObj.timer = 1.0f;
					}
				}
				else {
					float TimeScaled = TimeDelta / mObj.TimeScale;
					mObj.timer+= TimeScaled;
					Vector3 NewPos;
					// The remaining displacement is shift minus the current object-to-mouse
					// vector. A time-scaled part of it is added to AdditionalShift each frame, and
					// once its length is 10 units or less, timer is pushed past 1 to finish.
					if( mObj.bPullToMouse ) {
						Vector3 TempShift = Camera.main.ScreenToWorldPoint( Input.mousePosition ) - mObj.gObj.transform.position;
						Vector3 CorrectedShift = mObj.shift - TempShift;
						NewPos = TimeScaled * CorrectedShift;
						NewPos.z = 0;
						MouseCommons.MOUSE_COMMONS.AdditionalShift += NewPos;
						if( CorrectedShift.magnitude <= 10f ) 
							mObj.timer = 1.01f; 
						Debug.Log( "AdditionalShift = " + MouseCommons.MOUSE_COMMONS.AdditionalShift + ", mObj.shift = " + mObj.shift + ", MousePos = " + Camera.main.ScreenToWorldPoint( Input.mousePosition ) + ", ObjectPos = " + mObj.gObj.transform.position );
					}
					else {
						// The steps of TimeScaled * shift add up to about shift as timer goes from
						// 0 to 1. For example, shift (10,0,0), TimeScale 0.5 and 0.1 s frames add
						// 2 units per frame for 5 frames.
						if( !mObj.bItIsLocalShift ) {
							NewPos = mObj.gObj.transform.position;
							NewPos += TimeScaled * mObj.shift;
						}
						else {
							// Local-shift mode leaves the object in place and writes the offset
							// timer * shift, with z cleared, into AdditionalShift.
							NewPos = mObj.timer * mObj.shift;
							Vector3 TempShift = Camera.main.ScreenToWorldPoint( Input.mousePosition ) - mObj.gObj.transform.position;
						}
						if( !mObj.bItIsLocalShift) {
							mObj.gObj.transform.position = NewPos;
						}
						else {
							
							NewPos.z = 0;
							MouseCommons.MOUSE_COMMONS.AdditionalShift = NewPos;
						}
					}
				}
			}
			// Finishing snaps to FinalPos, or sets the full shift in local mode, to absorb the
			// overshoot of the last step. Both the delete branch and Stop remove the entry, and
			// Stop ignores a null argument.
			if( mObj.timer >= 1.0f ) {
				if( !mObj.bItIsLocalShift ) mObj.gObj.transform.position = mObj.FinalPos;
				else {
					
					MouseCommons.MOUSE_COMMONS.AdditionalShift = mObj.shift;
					Vector3 TempShift = Camera.main.ScreenToWorldPoint( Input.mousePosition ) - mObj.gObj.transform.position;
				
				}
				mObj.bMoving = false;
				if( mObj.bDeleteWhenFinish ) {
					GameObject gObj = mObj.gObj;
					int idx = MovObjects.IndexOf( mObj );
					if( idx >= 0 ) MovObjects.RemoveAt( idx );				
					mObj = null;
				}
				Stop( mObj );
			}
		}
	}

	public static void ChangeDestPlace( MovingObj mObj ) {
	}

	public void Stop() { 
		MovingObj mObj = this; 
		GameObject gObj = this.gObj;
		int idx = MovObjects.IndexOf( mObj );
		if( idx >= 0 ) MovObjects.RemoveAt( idx );
		mObj = null;
	}

	public static void Stop( MovingObj mObj ) {
		if( mObj != null ) {
			int idx = MovObjects.IndexOf( mObj );
			if( idx >= 0 ) MovObjects.RemoveAt( idx );
			mObj = null;
		}
	}

	public static void StopAll() {
		if( MovObjects == null ) return;
		for( int i = MovObjects.Count - 1; i >= 0; i-- ) {
			MovingObj mObj = MovObjects[ i ];
			Stop( mObj );
		}
	}
}
}
