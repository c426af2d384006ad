/*
 * Per-frame driver for the engine's animation registries and shared input state. Update stores the
 * mouse position and button-0 state in statics, then runs ProcessTransforms. That coroutine steps
 * moving, rotating, scaling, bouncing, alpha, ping-pong and gazing objects in that fixed order.
 * Because it never yields before finishing, all steps complete inside the same Update. OnDestroy
 * empties the static registries, which would otherwise outlive the scene, and destroys tracked
 * effects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EngineScript : MonoBehaviour 
{

	public static class SceneDescriptor
	{
		public static string SceneExtension;

		public static string Character;

		public static string GameScriptName;

		public static string SceneScriptName;

		public static string[] Instruments;

		public static string[] Materials;
				
	}

	public static Vector3 MousePos;

	public static Vector3 MouseWorldCoords;

	public static bool bMouseDown = false;
	public static bool bMouseUp = false;
	public static bool bMouseKeptDown = false;

	public static float LastActivityTime = 0; 
	
	public static bool bPaused = false;
	public static float PauseLength = 0;
	public static float PauseStartTime = 0;
	public static bool bShowIntro = false;

	public static string CurrentSceneName = string.Empty;
	public static string PrevSceneName = string.Empty;

	public static List<GameObject> Effects = new List<GameObject>();


	void Awake()
	{
		Initialize();

		LastActivityTime = Time.realtimeSinceStartup;
	}


	void Initialize()
	{
		MousePos = Input.mousePosition;

		// Mouse z is 0 here, so the point is taken at the camera's own depth; Update later uses a
		// ray origin instead.
		MouseWorldCoords = Camera.main.ScreenToWorldPoint(MousePos);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		bPaused = false;
		bShowIntro = false;
	}

	void OnDestroy()
	{
		ClearStaticLists();
	}

	public static void ShutDownEffects()
	{
		for (int i = 0; i < Effects.Count; i++)
		{
			Destroy(Effects[i]);
		}

		Effects.Clear();
	}


	void ClearStaticLists()
	{
		ShutDownEffects();

		if (EngineObjects.AlphaObj.AlphaObjects != null) EngineObjects.AlphaObj.AlphaObjects.Clear();
		if (EngineObjects.MovingObj.MovObjects != null) EngineObjects.MovingObj.MovObjects.Clear();
		if (EngineObjects.RotatingObj.RotatingObjects != null) EngineObjects.RotatingObj.RotatingObjects.Clear();
		if (EngineObjects.ScalingObj.ScalingObjects != null) EngineObjects.ScalingObj.ScalingObjects.Clear();
		EngineObjects.BouncingObj.ClearList();
	}


	/// <summary>
	/// Waits Interval seconds of scaled time, then drops the effect from Effects if it is still
	/// listed and destroys it.
	/// </summary>
	IEnumerator StopEffect(GameObject Effect, float Interval)
	{
		yield return new WaitForSeconds(Interval);

		int ival = Effects.IndexOf(Effect);

		if (ival >= 0)
		{
			Effects.RemoveAt(ival);
		}

		Destroy(Effect);

	}

   void Update() 
	{
		// Without a main camera the mouse conversion cannot run, so this component removes itself.
		if (Camera.main == null)
		{
			Destroy(this);

			return;
		}

		MousePos = Input.mousePosition;

		MouseWorldCoords = Camera.main.ScreenPointToRay(MousePos).origin;

		bMouseDown = Input.GetMouseButtonDown(0);
		bMouseUp = Input.GetMouseButtonUp(0);
		bMouseKeptDown = Input.GetMouseButton(0);

		// Any button-0 press, hold or release counts as activity for idle timing.
		if (bMouseDown || bMouseUp || bMouseKeptDown)
		{
			LastActivityTime = Time.realtimeSinceStartup;
		}

		
		// The step flags are cleared so ProcessTransforms can recompute readiness from them.
		if (bReadyToProcessTransform)
		{
			bAlphaProcessed = false;
			bPositionsProcessed = false;
			bRotationsProcessed = false;
			bScalingProcessed = false;
			bBouncingProcessed = false;
			bPingPongProcessed = false;
			bGazingProcessed = false;

			StartCoroutine (ProcessTransforms());
		}
  
	}

	bool bAlphaProcessed = false;
	bool bPositionsProcessed = false;
	bool bRotationsProcessed = false;
	bool bScalingProcessed = false;
	bool bBouncingProcessed = false;
   bool bPingPongProcessed = false;
   bool bGazingProcessed = false;

   bool bReadyToProcessMouse = true;
   bool bReadyToProcessTransform = true;


	void OnApplicationPause(bool _bPaused)
	{
		// This holds the previous state, so true means the app is now resuming and the pause
		// length is measured. Example: a 1200-second pause is 20 minutes, above the 15-minute
		// threshold, so the intro is requested.
		if (bPaused)
		{
			PauseLength = Time.realtimeSinceStartup - PauseStartTime;
			
			float MinimalPauseLength = 15;
			if (PauseLength/60 > MinimalPauseLength)
	      {
	         bShowIntro = true;
	      }

		}
		
		bPaused = _bPaused;
		// Updated on every call, but only the value stored when pausing is read on resume.
		PauseStartTime = Time.realtimeSinceStartup;
	}

   
   
   IEnumerator ProcessTransforms()
	{
      MoveObjects();
     
     	RotateObjects();
     
     	ScaleObjects();
      
		BounceObjects();
      
		AlphaBlendObjects();
		
      PingPongObjects();
	
    
      ProcessGazers();
	

      // The ping-pong flag is not part of this condition.
      bReadyToProcessTransform = bAlphaProcessed
      && bPositionsProcessed
      && bRotationsProcessed
      && bScalingProcessed
      && bBouncingProcessed
      && bGazingProcessed;
      
      yield break;
   }

   void ProcessGazers()
	{
		EngineObjects.GazingObj.Gaze();
      
		bGazingProcessed = true;
	}
	
	
	void PingPongObjects()
	{	
		for (int i = PingPongObject.CyclingObjects.Count - 1; i >= 0;  i--)
		{
			PingPongObject.CyclingObjects[i].ppObj.ChangeState();
		}
		
		bPingPongProcessed = true;
	}

	
   void MoveObjects()
   {	
		EngineObjects.MovingObj.Move();
		
		bPositionsProcessed = true;
    }	
 
	void RotateObjects()
	{
		EngineObjects.RotatingObj.Rotate();
	
		bRotationsProcessed = true;
		
	}

	void ScaleObjects()
	{
		EngineObjects.ScalingObj.Scale();
		
		bScalingProcessed = true;
		
	}

	void BounceObjects()
	{
		EngineObjects.BouncingObj.Bounce();
		
		bBouncingProcessed = true;
	}

	
	
   void AlphaBlendObjects()
   {
		EngineObjects.AlphaObj.ChangeAlpha();
		
      bAlphaProcessed = true;      
	}





   IEnumerator FreeResources()
   {
      System.GC.Collect();
		// Runs a garbage collection, then yields until Unity's unload of unreferenced assets
		// completes.
		yield return Resources.UnloadUnusedAssets();
   }
}
