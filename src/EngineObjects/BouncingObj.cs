/*
 * Drives damped sinusoidal bounces of a GameObject's scale, position or z rotation. The
 * constructor precomputes angular frequency, phase, decay and a y compensation term, then adds the
 * object to a private static list. Bounce, called once per frame, advances each entry's normalised
 * time by deltaTime/BounceDuration. It writes the current value to the transform and then computes
 * the next one. When time reaches 1 the transform is restored to its initial value and, if
 * requested, the entry leaves the list. CreateStandardBounceObj supplies a preset for each bounce
 * kind.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EngineObjects
{
public class BouncingObj
{
	public enum BounceParam {Scale, Position, Rotation};

	static private List<BouncingObj> BouncingObjects;

	public float BounceTime = 0;

   public bool bBouncing = false;

	public bool bDeleteWhenFinish = false;

	public float PhaseShift = 0;

	/// <summary>
	/// Angular frequency over normalised time: NumOfBounceCycles*2π, so sin(Omega*BounceTime)
	/// completes that many cycles during BounceDuration seconds.
	/// </summary>
	public float Omega = 0;

	public float BounceAmplitude = 0;

	public float BounceDuration = 0;

	/// <summary>
	/// Exponential decay rate over normalised time: at the end the swing is scaled by e^-Decrement,
	/// about 0.08 for 2.5.
	/// </summary>
	public float Decrement = 0; 

	public GameObject gObj;
	
	Vector3 Param_3D;

   Vector2 Param_2D;

	float Param_1D;

	Vector3 InitialParamValue;

	Vector3 CurrentParamValue;

	BounceParam BncParam;

   /// <summary>
   /// Position mode writes y only when this is above 1; Scale always writes x and y, and Rotation
   /// writes only x.
   /// </summary>
   int ParamDimension = 2;

   Vector3 Compensation;


	public BouncingObj(GameObject _gObj, float NumOfBounceCycles, float _BounceAmplitude, float _BounceDuration, float _Decrement, Vector3 _InitialParamValue, 
	int _ParamDimension = 2, BounceParam _BncParam = BounceParam.Scale, bool _bDeleteWhenFinish = true, float _PhaseShift = 0)
	{
		gObj = _gObj;
		
		BounceTime = 0;

		PhaseShift = Mathf.PI*_PhaseShift/180.0f;

		bBouncing = true;

		Omega = NumOfBounceCycles*2.0f*Mathf.PI;
		
		BounceAmplitude = _BounceAmplitude;

		BounceDuration = _BounceDuration;

		Decrement = _Decrement;

		bDeleteWhenFinish = _bDeleteWhenFinish;

      ParamDimension = _ParamDimension;

       InitialParamValue = _InitialParamValue;

      CurrentParamValue = InitialParamValue;

      // Equals -sin(phase)*amplitude, zeroed on x and scaled by the initial y and z. Only y is
      // read, where it enlarges or shrinks the y amplitude; a phase of 0 makes it zero.
      Compensation = -Vector3.one*Mathf.Sin(PhaseShift)*BounceAmplitude;
      
      Compensation.x *= 0;
      Compensation.y *= InitialParamValue.y;
      Compensation.z *= InitialParamValue.z;

      BncParam = _BncParam;

      if (BouncingObjects == null) BouncingObjects = new List<BouncingObj>();
      
      BouncingObjects.Add(this);
	}



   public static void Bounce()
   {
      if (BouncingObjects == null) return;

      float TimeStep = Time.deltaTime;

      for (int i = BouncingObjects.Count - 1; i >= 0; i--)
      {
         BouncingObj Obj = BouncingObjects[i];
    
         if (Obj.gObj == null)
         {
            int ival = BouncingObjects.IndexOf (Obj);

            BouncingObjects.RemoveAt(ival);

            continue;
         }

         if (Obj.bBouncing)
         {
            // BounceTime is normalised: a duration of 1.5 s at 60 fps advances it by about 0.011
            // per frame.
            float JumpSize = TimeStep/Obj.BounceDuration; 
         
            Obj.BounceTime += JumpSize;

            // The value applied here was computed on the previous call, so the first call writes
            // InitialParamValue. Scale keeps z; Position keeps z and, in one dimension, also y.
            switch (Obj.BncParam)
            {
            case BounceParam.Scale: Obj.gObj.transform.localScale = new Vector3(Obj.CurrentParamValue.x, Obj.CurrentParamValue.y, Obj.gObj.transform.localScale.z); break;
            case BounceParam.Position: Obj.gObj.transform.position = new Vector3(Obj.CurrentParamValue.x, Obj.ParamDimension > 1 ? Obj.CurrentParamValue.y : Obj.gObj.transform.position.y, Obj.gObj.transform.position.z); break;
            case BounceParam.Rotation: Obj.gObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Obj.CurrentParamValue.x)); break;
            }

				
            if (Obj.BounceTime >= 1.0f)
		      {
               Obj.bBouncing = false;

               Obj.CurrentParamValue = Obj.InitialParamValue;

               switch (Obj.BncParam)
               {
               case BounceParam.Scale: Obj.gObj.transform.localScale = new Vector3(Obj.CurrentParamValue.x, Obj.CurrentParamValue.y, Obj.gObj.transform.localScale.z); break;
               case BounceParam.Position: 
                  Vector3 newPos = Vector3.zero;
                  newPos.x = Obj.InitialParamValue.x;
                  if (Obj.ParamDimension > 1)
                  {
                     newPos.y = Obj.InitialParamValue.y;
                  }
                  else
                  {
                     newPos.y = Obj.gObj.transform.position.y;
                  }
                  newPos.z = Obj.gObj.transform.position.z;
                  Obj.gObj.transform.position = newPos; break;
                  
               case BounceParam.Rotation: Obj.gObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Obj.CurrentParamValue.x)); break;
               }

               // Without deletion the finished entry stays listed with bBouncing false and is
               // skipped until its object is destroyed or ClearList runs.
               if (Obj.bDeleteWhenFinish)
               {
                  int ival = BouncingObjects.IndexOf (Obj); 
                  BouncingObjects.RemoveAt(ival);
           
                  Obj = null;
               }
            }
            else
            {
               float bAmplitude = Obj.BounceAmplitude;

               // Example with the standard preset (2 cycles, amplitude 0.1, decrement 2.5): at
               // BounceTime 0.125, sin(π/2) is 1 and e^-0.3125 is about 0.73. That makes xVal
               // about 0.073, so scale x becomes 1.073 times its initial value.
               float xVal = bAmplitude*Mathf.Exp(-Obj.BounceTime*Obj.Decrement) * Mathf.Sin(Obj.Omega*Obj.BounceTime);
               float yVal = (bAmplitude + Obj.Compensation.y)*Mathf.Exp(-Obj.BounceTime*Obj.Decrement) * Mathf.Sin(Obj.Omega*Obj.BounceTime + Obj.PhaseShift);

               // Scale is multiplicative, Position adds world units, and Rotation adds xVal
               // directly as degrees about z.
               switch (Obj.BncParam)
               {
               case BounceParam.Scale:  
                  (Obj.CurrentParamValue.x) = Obj.InitialParamValue.x*(1 + xVal); 
                  (Obj.CurrentParamValue.y) = Obj.InitialParamValue.y*(1 + yVal); 
                  break;
               
               case BounceParam.Position: 
                  (Obj.CurrentParamValue.x) = Obj.InitialParamValue.x + xVal;
                  if (Obj.ParamDimension > 1)
                  {
                     Obj.CurrentParamValue.y = Obj.InitialParamValue.y + yVal;
                  }
                  break;

               case BounceParam.Rotation:
                  Obj.CurrentParamValue = Obj.InitialParamValue + Vector3.one*xVal;
                  break;

               }
             }
         }
      }
   }
	

	public static void ClearList()
	{
		if (BouncingObjects != null) BouncingObjects.Clear();
	}


	/// <summary>
	/// Presets are 2 cycles over 1.5 s with decrement 2.5, three dimensions, deleted when done.
	/// Position starts from world position and Scale from local scale, both with amplitude 0.1.
	/// Rotation starts from angle 0 with amplitude 15 degrees.
	/// </summary>
	public static void CreateStandardBounceObj(GameObject gObj, BounceParam BounceType = BounceParam.Scale)
	{
		Vector3 param = gObj.transform.localScale;
		if (BounceType == BounceParam.Position) param = gObj.transform.position;

		float BounceAmplitude = 0.1f;
		if (BounceType == BounceParam.Rotation) 
		{
			BounceAmplitude = 15.0f;

			param = Vector3.zero;
		}

		BouncingObj BncObj = new BouncingObj(gObj, 2.0f, BounceAmplitude, 1.5f, 2.5f, param, 
		3, BounceType, true, 0);
	
	}
}
}
