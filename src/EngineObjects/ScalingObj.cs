/*
 * Scales GameObjects toward a target localScale frame by frame. Each constructor adds the instance
 * to the static ScalingObjects list. Each Scale call advances every entry by scaled
 * Time.deltaTime, snaps finished ones to FinalScale and removes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace EngineObjects
{
public class ScalingObj 
{
	public static bool bNullObjMet = false;
	public static float TimeDelta;

	public static bool bScalingObjects = false;

	public GameObject gObj; 
	public Vector3 FinalScale;
	public Vector3 OrigScale;

	public float timer;

	public bool bScaling;
	
	
	public Vector3 shift;

	bool bBadObject;

	public float TimeScale = 1.0f;
	
	bool bDeleteWhenFinish = true;

	public static List<ScalingObj> ScalingObjects = null;

	public string name;

	public ScalingObj( GameObject _gObj, Vector3 _FinalScale, 
		bool _bDeleteWhenFinish=false, float _TimeScale=1.0f  )
	{
		if( _gObj == null ) return;
		if( ScalingObjects == null ) ScalingObjects = new List<ScalingObj> (); 
		name = _gObj.name;

		OrigScale = _gObj.transform.localScale;

		TimeScale = _TimeScale;	
		FinalScale = _FinalScale;
		gObj = _gObj;
		bDeleteWhenFinish = _bDeleteWhenFinish;
		TimeDelta = 0.0f;
		bScaling = true;
		timer = 0;		
		
		// Going from (1,1,1) to (2,2,2) gives a shift of (1,1,1). With TimeScale 0.5, each second
		// adds twice that shift, so the target is reached in half a second.
		shift = FinalScale - OrigScale;
		
		ScalingObjects.Add( this );
	}

	/// <summary>
	/// This variant turns a single float into the same target on all three axes, so 2 gives
	/// (2,2,2).
	/// </summary>
	public ScalingObj( GameObject _gObj, float _FinalScale, 
		bool _bDeleteWhenFinish=false, float _TimeScale=1.0f  )
	{
		if( _gObj == null ) return;
		if( ScalingObjects == null ) ScalingObjects = new List<ScalingObj> (); 
		name = _gObj.name;

		OrigScale = _gObj.transform.localScale;

		TimeScale = _TimeScale;	
		FinalScale = new Vector3( _FinalScale, _FinalScale, _FinalScale );
		gObj = _gObj;
		bDeleteWhenFinish = _bDeleteWhenFinish;
		TimeDelta = 0.0f;
		bScaling = true;
		timer = 0;		
		
		shift = FinalScale - OrigScale;
		
		ScalingObjects.Add( this );
	}

	public static void ClearList() {
		if( ScalingObjects != null ) ScalingObjects.Clear ();
	}
	
	public static void CreateScalingObj( GameObject _gObj, Vector3 _FinalScale, bool _bDeleteWhenFinish = false, float _TimeScale = 1.0f) {
			new ScalingObj( _gObj, _FinalScale, _bDeleteWhenFinish, _TimeScale );
	}

	public static void Scale() {
		if( ScalingObjects == null ) return;
		TimeDelta = Time.deltaTime;
		for( int i = ScalingObjects.Count - 1; i >= 0; i-- ) {
			ScalingObj mObj = ScalingObjects[ i ];
			if( mObj.gObj == null ) { 
				bNullObjMet = true;
				int idx = ScalingObjects.IndexOf( mObj );
				ScalingObjects.RemoveAt( idx );
				continue;
			}
			if( !mObj.bBadObject ) {
				float TimeScaled = TimeDelta / mObj.TimeScale;
				mObj.timer+= TimeScaled;			
				Vector3 NewScale = mObj.gObj.transform.localScale;
				NewScale += TimeScaled * mObj.shift;
				mObj.gObj.transform.localScale = NewScale;
			}
			// In the delete branch, Stop runs first and the second Stop gets null. List.IndexOf
			// does not find null here, so in both branches the entry is removed exactly once.
			if( mObj.timer >= 1.0f ) {
					mObj.gObj.transform.localScale =  mObj.FinalScale;
				mObj.bScaling = false;
				if( mObj.bDeleteWhenFinish ) { 
					Stop( mObj );
					GameObject gObj = mObj.gObj;					
					mObj = null;
				}
				Stop( mObj );
			}
		}
	}
	
		/// <summary>
		/// An instance that is not in the list leaves the list unchanged.
		/// </summary>
		public static void Stop( ScalingObj ScObj ){
			int idx = ScalingObjects.IndexOf( ScObj );
			if( idx >= 0 ) ScalingObjects.RemoveAt( idx );
			ScObj = null;
		}
}
}
