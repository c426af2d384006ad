/*
 * Swings one property of a GameObject (position, Euler rotation or local scale) back and forth
 * between two absolute states, then returns it to where it began. CreatePingPongObject makes a
 * helper GameObject that carries this component and a PingPongObj, and the component's Start
 * launches StartChanging. The coroutine sets each leg's target, shift and duration and then waits
 * out the leg, while ChangeState steps the property toward the current target. At the end it
 * restores the original state, removes itself from CyclingObjects and destroys the helper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PingPongObject : MonoBehaviour {

//two times swing = one cycle
public static List<PingPongObject> CyclingObjects = new List<PingPongObject> ();

public class PingPongObj 
{
	public int NumOfCycles;
	public int NumOfSwings;

	public Vector3 ShiftLeft;
	public Vector3 ShiftRight;
	public Vector3 OrigState;
	public Vector3 FinalState;
	public Vector3 StartState;
	public Vector3 CurrentState;
	public Vector3 shift;

	public float Interval;
	public float SwingInterval;

	public float timer;
	public float TimeScale = 1.0f;

	public ParamSelector ParameterToChange;
	public GameObject gObj;

	public string name;

	public enum ParamSelector {
		Position,
		Scale,
		Rotation
	};

	public PingPongObj( GameObject _gObj, Vector3 _ShiftLeft, Vector3 _ShiftRight, int _NumOfCycles = 2, float _Interval = 2.0f, ParamSelector _ParameterToChange = ParamSelector.Rotation ) 
	{
		NumOfCycles = _NumOfCycles;
		ShiftLeft = _ShiftLeft;
		ShiftRight = _ShiftRight;
		Interval = _Interval;
		ParameterToChange = _ParameterToChange;
		gObj = _gObj;
		
		// A cycle is two swings, so Interval 2 with 2 cycles gives a SwingInterval of 0.5 s.
		// NumOfSwings is 2N-1, here 3, because the half swings at each end make up the last swing:
		// 0.25 + 3 × 0.5 + 0.25 = 2 s.
		SwingInterval = Interval / NumOfCycles / 2;
		NumOfSwings = (int)((NumOfCycles-0.5f)/0.5f);

		name = _gObj.name;

		switch( ParameterToChange ) {
		case ParamSelector.Position:
			OrigState = gObj.transform.position;
			break;
		case ParamSelector.Rotation:
			OrigState = gObj.transform.eulerAngles;
			break;
		case ParamSelector.Scale:
			OrigState = gObj.transform.localScale;
			break;
		}

	}

	/// <summary>
	/// Each call moves by shift / TimeScale per second of game time, so a leg covers its shift in
	/// TimeScale seconds. This matches the coroutine's wait for that leg.
	/// </summary>
	public void ChangeState( ) 
	{
		if( gObj == null ) return;
		PingPongObject.TimeDelta = Time.deltaTime;
		float TimeScaled = PingPongObject.TimeDelta / TimeScale;
		timer += TimeScaled;

		CurrentState += TimeScaled * shift;

		switch( ParameterToChange ) {
		case ParamSelector.Position:
			gObj.transform.position = CurrentState;
			break;
		case ParamSelector.Rotation:
			gObj.transform.eulerAngles = CurrentState;
			break;
		case ParamSelector.Scale:
			gObj.transform.localScale = CurrentState;
			break;
		}
		// The test uses the squared distance, so the leg counts as done within about 3.16 units or
		// degrees of FinalState. Every later call then writes FinalState exactly until the next
		// leg resets timer.
		if( (this.FinalState-CurrentState).sqrMagnitude <= 10f ) 
				this.timer = 1.01f; 
		if( timer >= 1f ) {
			switch( ParameterToChange ) {
			case ParamSelector.Position:
				gObj.transform.position = FinalState;
				break;
			case ParamSelector.Rotation:
				gObj.transform.eulerAngles = FinalState;
				break;
			case ParamSelector.Scale:
				gObj.transform.localScale = FinalState;
				break;
			}
		}
	}
	
	public Vector3 GetState( )
	{
		Vector3 State = new Vector3();

		switch( ParameterToChange ) {
		case ParamSelector.Position:
			State = gObj.transform.position;
			break;
		case ParamSelector.Rotation:
			State = gObj.transform.eulerAngles;
			break;
		case ParamSelector.Scale:
			State = gObj.transform.localScale;
			break;
		}

		return State;
	}

	public void SetState(Vector3 state)
	{
		if( gObj == null ) return;
		switch( ParameterToChange ) {
		case ParamSelector.Position:
			 gObj.transform.position = state;
			break;
		case ParamSelector.Rotation:
			 gObj.transform.eulerAngles = state;
			break;
		case ParamSelector.Scale:
			gObj.transform.localScale = state;
			break;
		}
	}
}

/// <summary>
/// This must be assigned before Start runs. CreatePingPongObject assigns it in the same call that
/// adds the component, which is before Unity's deferred Start.
/// </summary>
public PingPongObj ppObj;

public static float TimeDelta = 0.0f;

////////////////////////////////////////////////////////////
void Start() 
{
	StartCoroutine( StartChanging () );
}
////////////////////////////////////////////////////////////
public static void CreatePingPongObject( GameObject _gObj, 
	Vector3 _ShiftLeft, Vector3 _ShiftRight, int _NumOfCycles = 2, 
	float _Interval = 2.0f, PingPongObj.ParamSelector _ParameterToChange = PingPongObj.ParamSelector.Rotation) 
{
	GameObject ppCreator = new GameObject( "PingPong:" + _gObj.name + "_" + _ParameterToChange.ToString() );
	ppCreator.AddComponent<PingPongObject>();
	PingPongObject ppObject = ppCreator.GetComponent<PingPongObject>();
	ppObject.ppObj = new PingPongObj(_gObj, _ShiftLeft, _ShiftRight, _NumOfCycles, _Interval, _ParameterToChange);
	CyclingObjects.Add( ppObject );
}
////////////////////////////////////////////////////////////
IEnumerator StartChanging()
{
	// The opening leg runs from OrigState to ShiftLeft over half a swing. ShiftLeft and ShiftRight
	// are used as absolute target states, not as offsets.
	float PartialInterval = ppObj.SwingInterval / 2.0f;
	
	ppObj.CurrentState = ppObj.OrigState;
	ppObj.TimeScale = PartialInterval;
	ppObj.FinalState = ppObj.ShiftLeft;
	ppObj.shift = ppObj.FinalState - ppObj.OrigState;
		
	yield return new WaitForSeconds(PartialInterval);

	PartialInterval = ppObj.SwingInterval;
	ppObj.TimeScale = PartialInterval;
	ppObj.timer = 0f;

	// Legs alternate: even ones head toward ShiftRight and odd ones toward ShiftLeft. Each starts
	// from the previous target and resets timer.
	for( int iSwing = 0; iSwing < ppObj.NumOfSwings; iSwing++ ) {
		ppObj.StartState = ppObj.FinalState;
		ppObj.CurrentState = ppObj.StartState;
		if( iSwing % 2 == 0 )
			ppObj.FinalState = ppObj.ShiftRight;
		else  ppObj.FinalState = ppObj.ShiftLeft;
		ppObj.shift = ppObj.FinalState - ppObj.StartState;
		ppObj.timer = 0f;
		yield return new WaitForSeconds(ppObj.SwingInterval);
	}

	// The closing half swing goes back to OrigState from whichever side the last swing ended on.
	ppObj.StartState = ppObj.FinalState;
	ppObj.CurrentState = ppObj.StartState;
	ppObj.FinalState = ppObj.OrigState;
	ppObj.shift = ppObj.FinalState - ppObj.StartState;
	ppObj.timer = 0f;

	PartialInterval = ppObj.SwingInterval / 2.0f;
	ppObj.TimeScale = PartialInterval;
	yield return new WaitForSeconds(PartialInterval);

	// SetState puts the property exactly at OrigState, removing any drift left by the stepped
	// updates.
	ppObj.SetState( ppObj.OrigState );

	PingPongObject wpObj = gameObject.GetComponent<PingPongObject>();
	if( wpObj != null ) {
		int idx = CyclingObjects.IndexOf( wpObj );
		CyclingObjects.RemoveAt( idx );
		DestroyImmediate( gameObject );
	}
}
////////////////////////////////////////////////////////////
public static void ClearList()
{
	if( CyclingObjects != null ) CyclingObjects.Clear ();
}

}
