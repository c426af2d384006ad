/*
 * Turns GameObjects gradually to face a target. Each constructed GazingObj joins the static
 * GazingObjects list. Gaze, called once per frame, rotates every entry's forward vector toward its
 * target by a capped angle and updates its Rotating flag. Entries stay listed until Stop,
 * ClearList, or the destruction of either object removes them.
 */
using UnityEngine;
using System.Collections.Generic;


namespace EngineObjects
{
public class GazingObj
{
	public static bool bGazingObjObjects = false;
	   
   public static List<GazingObj> GazingObjects = null;
	   
   public GameObject gObj;
 
   public GameObject Target;
    
   public bool bGazing = false;
   
   public bool bIgnoreX = false;
   public bool bIgnoreY = false;
   public bool bIgnoreZ = false;


   public float TimeScale = 1;
  
   public string name;

   public bool bDeleteWhenFinish = true;

   public bool Rotating = false;

   /// <summary>
   /// Angle in degrees between the new forward and the target direction below which Rotating
   /// becomes false.
   /// </summary>
   public float Tolerance = 1;

   public GazingObj(GameObject _gObj, GameObject _Target, float _TimeScale = 1, bool _bIgnoreX = false, bool _bIgnoreY = false, bool _bIgnoreZ = false, bool _bDeleteWhenFinish = false, float _Tolerance = 1)
	{
		// With a missing object or target nothing is stored or registered.
		if (_gObj == null || _Target == null)
		{
			return;
		}

		if (GazingObjects == null) GazingObjects = new List<GazingObj>();

		bIgnoreX = _bIgnoreX;
		bIgnoreY = _bIgnoreY;
		bIgnoreZ = _bIgnoreZ;

		TimeScale = _TimeScale;

      Tolerance = _Tolerance;
	
		gObj = _gObj;
		Target = _Target;

      name = _gObj.name;
		bDeleteWhenFinish = _bDeleteWhenFinish;
      
 		
		bGazing = true;
		
		GazingObjects.Add(this);
	}    



	public static void ClearList()
	{
		if (GazingObjects != null) GazingObjects.Clear();
	}
	
	
	
   public static GazingObj CreateGazingObject(GameObject _gObj, GameObject _Target, float _TimeScale = 1, bool _bIgnoreX = false, bool _bIgnoreY = false, bool _bIgnoreZ = false, bool _bDeleteWhenFinish = false, float _Tolerance = 1)
   {
      return new GazingObj(_gObj, _Target, _TimeScale, _bIgnoreX, _bIgnoreY, _bIgnoreZ, _bDeleteWhenFinish, _Tolerance);
   }

   public void Stop()
	{
		GazingObj Obj = this;

		int ival = GazingObjects.IndexOf(Obj);
		
		// Guards against the entry having already been removed, in which case IndexOf returns -1.
		if (ival >= 0) GazingObjects.RemoveAt(ival);

		Obj = null;
	}
	
	public static float TimeDelta;
	
	public static void Gaze()
	{	
		if (GazingObjects == null) return;
		
		TimeDelta = Time.deltaTime;
		
     	for (int i = GazingObjects.Count - 1; i >= 0;  i--)
		{	
			GazingObj Obj = GazingObjects[i];
		
			if (Obj.gObj == null || Obj.Target == null)
			{
				int ival = GazingObjects.IndexOf(Obj);
		
				GazingObjects.RemoveAt(ival);

	
				continue;
			}

			
			Vector3 targetDir = new Vector3();
			Vector3 newDir = new Vector3();
			
////// Calculate Rotation Angle		
			Vector3 newPOS = Obj.Target.transform.position;

			Transform objTransform = Obj.gObj.transform;
			Vector3 currentPOS = objTransform.position;
			
			Vector3 OldDir = objTransform.forward;
      
       	
            
			// An ignored axis sets the target's coordinate to 0 before the direction is taken.
			// Below, the same axis keeps the old forward component.
			if (Obj.bIgnoreX)
			{
				newPOS.x = 0;			
			}
			
			if (Obj.bIgnoreY)
			{
				newPOS.y = 0;			
			}
		
			if (Obj.bIgnoreZ)
			{
				newPOS.z = 0;			
			}
			

			float RotateAngle = 0;
          
			targetDir = newPOS -  currentPOS;
			
			// Maximum turn this frame in radians: TimeScale 1 at 60 fps gives about 0.0167 rad, so
			// a 90 degree turn takes roughly 94 frames.
			RotateAngle = Obj.TimeScale*Time.deltaTime;
      		
      	newDir = Vector3.RotateTowards(OldDir, targetDir, RotateAngle, 0.0F);
		
			float NewX = newDir.x;
			float NewY = newDir.y;
			float NewZ = newDir.z;
			
          
      	if (Obj.bIgnoreX)
			{
				NewX = OldDir.x;			
			}
			
			if (Obj.bIgnoreY)
			{
				NewY = OldDir.y;			
			}
		
			if (Obj.bIgnoreZ)
			{
				NewZ = OldDir.z;			
			}

      objTransform.rotation = Quaternion.LookRotation(new Vector3(NewX, NewY, NewZ));
	
			// Rotating only reports progress; reaching the target does not remove the entry.
			if (Mathf.Abs(Vector3.Angle(targetDir, newDir)) < Obj.Tolerance)
			{
				Obj.Rotating = false;
			}
			else
			{
				Obj.Rotating = true;
			}
		  
		}
	}
}
}
