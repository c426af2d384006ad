/*
 * Rotates GameObjects toward target Euler angles frame by frame. Each constructor adds the
 * instance to the static RotatingObjects list. Each Rotate call advances all entries by scaled
 * Time.deltaTime, snaps finished ones to FinalAngle and removes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace EngineObjects
{
public class RotatingObj 
{
	public static bool bNullObjMet = false;
	public static float TimeDelta;

	public static bool bRotatingObjects = false;

	public GameObject gObj; 
	public Vector3 FinalAngle;
	public Vector3 OrigAngle;

	public float timer;

	public bool bRotating;
	public bool bWaypointFollowing;
	
	public int WaypointCntr;
	public Vector3 shift;

	public bool bBadObject;

	public float TimeScale = 1.0f;

	
	public bool bDeleteWhenFinish = true;

	public static List<RotatingObj> RotatingObjects = null;

	public string name;

	public Vector3 [] Trajectory;
	public int nPointsInTrajectory;	

	public RotatingObj( GameObject _gObj, Vector3 _FinalAngle, bool _bDeleteWhenFinish = false, float _TimeScale = 1.0f )
	{
		if( _gObj == null ) return;
		TimeDelta = Time.deltaTime;
		if( RotatingObjects == null ) RotatingObjects = new List<RotatingObj> (); 
		gObj = _gObj;
		name = _gObj.name;

		OrigAngle = _gObj.transform.rotation.eulerAngles;
		TimeScale = _TimeScale;
		FinalAngle = _FinalAngle;
		bDeleteWhenFinish = _bDeleteWhenFinish;
		bRotating = true;
		timer = 0;		
		// shift is the plain difference of the Euler components, and OrigAngle is read from
		// eulerAngles in the range 0 to 360. For example, y going from 350 to 10 gives a shift of
		// -340 degrees.
		shift = FinalAngle - OrigAngle;
		RotatingObjects.Add( this );
	}

	public static void ClearList() {
		if( RotatingObjects != null ) RotatingObjects.Clear ();
	}
	
	public static RotatingObj CreateRotatingObject( GameObject _gObj, Vector3 _FinalAngle, bool _bDeleteWhenFinish = false, float _TimeScale = 1.0f) {
			return new RotatingObj( _gObj, _FinalAngle, _bDeleteWhenFinish, _TimeScale );
	}

	public void Stop() { 
		RotatingObj rObj = this; 
		GameObject gObj = this.gObj;
		int idx = RotatingObjects.IndexOf( rObj ); 
		if( idx >= 0 ) RotatingObjects.RemoveAt( idx );
		rObj = null;
	}

	public static void Rotate() {
		if( RotatingObjects == null ) return;
		TimeDelta = Time.deltaTime;
	
		for( int i = RotatingObjects.Count - 1; i >= 0; i-- ) {
			RotatingObj rObj = RotatingObjects[ i ];
			if( rObj.gObj == null ) { 
				bNullObjMet = true;
				int idx = RotatingObjects.IndexOf( rObj );
				RotatingObjects.RemoveAt( idx );
				continue;
			}
		
			if (!rObj.bBadObject) {
					
				// timer reaches 1 after TimeScale seconds of game time, and over that span the
				// per-frame steps of TimeScaled * shift add up to about shift.
				float TimeScaled = TimeDelta / rObj.TimeScale;
				rObj.timer+= TimeScaled;
				Vector3 NewAngle;
				NewAngle = rObj.gObj.transform.rotation.eulerAngles;
				NewAngle += TimeScaled * rObj.shift;
				rObj.gObj.transform.eulerAngles = NewAngle;
			}
			// Either branch removes the finished entry: the delete branch does it directly, and
			// the other branch does it through Stop.
			if( rObj.timer >= 1.0f ) {
				rObj.gObj.transform.eulerAngles = rObj.FinalAngle;
				rObj.bRotating = false;
				if( rObj.bDeleteWhenFinish ) { 
					 GameObject gObj = rObj.gObj;
					int idx = RotatingObjects.IndexOf( rObj ); 
					RotatingObjects.RemoveAt( idx );				
					rObj = null;
				}
				if( rObj != null ) rObj.Stop();
			}
		}
	}
}
}
