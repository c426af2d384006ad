/*
 * Classifies the screen by its height/width ratio and caches the camera's visible world rectangle;
 * Initialize needs a main camera to exist.
 */
using UnityEngine;


namespace EngineObjects
{
public class DeviceObj
{
   public enum  ScreenType {iPad, iPod4, iPod5, Android, Unknown};
   
   public static ScreenType DeviceScreen = ScreenType.iPad;

   public static float ScreenRatio = 0;

	public static bool bLowLevelDevice = false;

   public static Rect WorldScreenRect;

   public static void Initialize()
   {
      Application.targetFrameRate = 60;
      Input.multiTouchEnabled = false;
      
      ScreenRatio = (float)Screen.height/(float)Screen.width;
      
      // The bands match landscape 4:3 (0.75), 3:2 (0.667), 16:9 (0.5625) and 16:10 (0.625). For
      // example 1024x768 gives 0.75, while any portrait screen gives a ratio above 1 and falls to
      // Unknown.
      if (ScreenRatio >= 0.74f && ScreenRatio <= 0.76f)
      {
         DeviceScreen = ScreenType.iPad;
      }
      else
      if (ScreenRatio >= 0.65f && ScreenRatio <= 0.68f)
      {
         DeviceScreen = ScreenType.iPod4;
      }
      else
      if (ScreenRatio >= 0.55f && ScreenRatio <= 0.57f)
      {
         DeviceScreen = ScreenType.iPod5;
      }
       else
      if (ScreenRatio >= 0.62f && ScreenRatio <= 0.63f)
      {
         DeviceScreen = ScreenType.Android;
      }
      else
      {
         DeviceScreen = ScreenType.Unknown;
      }
		
		bLowLevelDevice = false;

      CalculateScreenWorldBounds();

   }



   public static void CalculateScreenWorldBounds()
   {
      Vector3 LeftBottom = Camera.main.ViewportToWorldPoint(Vector3.zero);
      Vector3 RightTop = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));

      WorldScreenRect = CreateRect(LeftBottom, RightTop);
   }



   /// <summary>
   /// Builds the rect from two opposite corners: width and height are the corner difference and the
   /// centre is their midpoint. Reversed corners give negative sizes.
   /// </summary>
   public static Rect CreateRect(Vector3 LeftBottom, Vector3 RightTop)
   {
      Vector3 v = RightTop - LeftBottom;

      Rect R = new Rect();
      R.width = v.x;
      R.height = v.y;
      R.center = new Vector2(LeftBottom.x + v.x/2, RightTop.y - v.y/2);

      return R;
   }
}
}
