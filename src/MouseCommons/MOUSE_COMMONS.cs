/*
 * Shared static mouse offsets; Reset zeroes only MouseShift, leaving AdditionalShift and
 * MousePosWhenTouching as they are.
 */
using UnityEngine;






namespace MouseCommons
{
public static class MOUSE_COMMONS 
{

    
   public static Vector3 MouseShift = Vector3.zero;

   public static Vector3 AdditionalShift = Vector3.zero;

   public static Vector3 MousePosWhenTouching = Vector3.zero;

   public static void Reset()
   {
      MouseShift = Vector3.zero;
   }
}
}
