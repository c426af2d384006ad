/*
 * Fades the alpha of GameObjects' shared-material colour over time. Creating an AlphaObj registers
 * it, and each child in its hierarchy, in the static AlphaObjects list. ChangeAlpha, called once
 * per frame, advances every registered fade and drops entries whose GameObject is gone. When a
 * fade completes it snaps to the final alpha and can destroy the object tree through Delete.
 * SetAlpha is the immediate, untimed counterpart. Because sharedMaterial is edited, every renderer
 * sharing that material changes with it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EngineObjects
{
public class AlphaObj
{
   public static List<AlphaObj> AlphaObjects = null;
	public static float FadingScreenDistFromCamera = 10;
   /// <summary>
   /// Set by ChangeAlpha when a registered GameObject has been destroyed mid-fade; only Initialize
   /// clears it.
   /// </summary>
   public static bool bNullObjMet = false;

   public static bool bAlphaObjects = false;
			 
   public GameObject gObj;
    
   public float FinalAlpha = 0;
   public float OrigAlpha = 0;
   
   /// <summary>
   /// Normalised fade progress, 0 at creation and 1 when done; it grows by deltaTime/TimeScale, so
   /// TimeScale is the fade length in seconds.
   /// </summary>
   public float timer = 0;
   
   /// <summary>
   /// Total alpha change, FinalAlpha - OrigAlpha; for example a fade from 1 to 0 gives -1.
   /// </summary>
   public float shift = 0;

   public bool bAlphaChanging = false;

   public float direction = 1;
   
   public float TimeScale = 1;

   public bool bBadObject = false;

   public string name;

   public bool bDeleteWhenFinish = true;

   private bool bDeleteMeansDestroy = true;



   public AlphaObj(GameObject _gObj, float _FinalAlpha, bool _bDeleteWhenFinish = true, float _TimeScale = 1.0f, bool bApplyToChildren = true, bool _bDeleteMeansDestroy = true)
	{
		// A null object is not registered and its fields keep their defaults.
		if (_gObj == null)
		{
			return;
		}

		if (AlphaObjects == null) AlphaObjects = new List<AlphaObj>();
  
      bool bOK = false;
      gObj = _gObj;
      // Only renderers whose shared material has a _Color property are faded. An object failing
      // this test is not registered, but its children are still visited below.
      if (gObj.renderer != null && gObj.renderer.sharedMaterial != null && gObj.renderer.sharedMaterial.HasProperty("_Color"))
      {
         bOK = true;
      }
		
		if (bOK)
		{
			gObj.renderer.enabled = true;

			name = _gObj.name;
			
			OrigAlpha = gObj.renderer.sharedMaterial.color.a;
			bDeleteWhenFinish = _bDeleteWhenFinish;

			bDeleteMeansDestroy =  _bDeleteMeansDestroy;
         
         TimeScale = _TimeScale;
         // Keeps the per-frame divide in ChangeAlpha finite; such a fade finishes on its next
         // update.
         if (TimeScale <= 0) TimeScale = 0.000001f;
         
         FinalAlpha = _FinalAlpha;
         bAlphaChanging = true;
      
		   timer = 0;
		   shift = FinalAlpha - OrigAlpha;
		
			AlphaObjects.Add(this);
		}

      if (bApplyToChildren)
      {
		   Transform childTransform = gObj.transform;
  
         // Recurses with bApplyToChildren still set, so the whole subtree gets its own entries
         // with the same target and duration.
         foreach (Transform child in childTransform)
         {
            AlphaObj childObj = new AlphaObj(child.gameObject, _FinalAlpha, _bDeleteWhenFinish, _TimeScale, bApplyToChildren, _bDeleteMeansDestroy);
         }
      }
	}    

 

   public static AlphaObj CreateAlphaObj(GameObject _gObj, float _FinalAlpha, bool _bDeleteWhenFinish = true, float _TimeScale = 1, bool bApplyToChildren = true, bool _bDeleteMeansDestroy = true)
      {
      return new AlphaObj(_gObj, _FinalAlpha, _bDeleteWhenFinish, _TimeScale, bApplyToChildren, _bDeleteMeansDestroy);
   }



 

   public static void SetAlpha(GameObject wObj, float _Alpha, bool bApplyToChildren = true)
	{
      if (wObj == null) return;
    	   
      bool bOK = false;
      if (wObj.renderer != null && wObj.renderer.sharedMaterial != null && wObj.renderer.sharedMaterial.HasProperty("_Color"))
      {
         bOK = true;
      }

 
		if (bOK)
		{
	      wObj.renderer.enabled = true;
	      		   
		   Color c = wObj.renderer.sharedMaterial.color;
		   
		   c.a = _Alpha;
		
	      wObj.renderer.sharedMaterial.color = c;
		}
		
		if (bApplyToChildren)
		{

		   Transform childTransform = wObj.transform;
  
         foreach (Transform child in childTransform)
         {
            SetAlpha(child.gameObject, _Alpha, bApplyToChildren);
         }
      }
	}

	public void Initialize()
	{
		bNullObjMet = false;
	}

   /// <summary>
   /// With bDestroy false nothing happens; with true the tree under gObj is destroyed, children
   /// first.
   /// </summary>
   public static void Delete(AlphaObj aObj, bool bDestroy = true)
   {
		bool bDestroyChildren = true;
		 
      if (aObj == null) return;

		if (aObj.gObj == null) return;

		if (bDestroy)
		{	
			if (bDestroyChildren)
			{
				DeleteChildren(aObj.gObj.transform);
			}

			GameObject.Destroy(aObj.gObj);
		}

		
	}
	
	private static void DeleteChildren(Transform Parent)
	{
      foreach (Transform child in Parent)
      {
			DeleteChildren(child);
		}	
		
		GameObject.Destroy(Parent.gameObject);
	}

	public static void ChangeAlpha()
	{
		if (AlphaObjects == null) return;
		
		// Iterates backwards so RemoveAt on the current entry does not skip the next one.
		for (int i = AlphaObjects.Count - 1; i >= 0;  i--)
		{
			AlphaObj Obj = AlphaObjects[i];
		
			if (Obj.gObj == null)
			{
				Obj.bBadObject = true;
				
				Obj.timer = 1.0f;
				
				bNullObjMet = true;

				Obj.bBadObject = true; 

				AlphaObjects.RemoveAt(i);

				continue;
			}

         if (!Obj.bBadObject)
         {
				// Example: TimeScale 2, OrigAlpha 1, shift -1; after 1 second timer is 0.5 and
				// alpha is 0.5.
				Obj.timer += Time.deltaTime/Obj.TimeScale;

				
				Color c = Obj.gObj.renderer.sharedMaterial.color;
				float a =  Obj.OrigAlpha;
				
				a += Obj.timer * Obj.shift; 

				c.a = a;
				Obj.gObj.renderer.sharedMaterial.color = c;
			}
			
			
			// The last step usually overshoots 1, so alpha is set exactly to FinalAlpha before the
			// entry is removed.
			if (Obj.timer >= 1.0f)
			{
				Color c = Obj.gObj.renderer.sharedMaterial.color;
				
				c.a = Obj.FinalAlpha; 
				
		      Obj.gObj.renderer.sharedMaterial.color = c;
		      
		      Obj.bAlphaChanging = false;

				int ival = AlphaObjects.IndexOf(Obj);
			
				AlphaObjects.RemoveAt(ival);
				
				if (Obj.bDeleteWhenFinish)
				{
					Delete(Obj, Obj.bDeleteMeansDestroy);
				}
			}
		}
	}
}

}
