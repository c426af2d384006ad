/*
 * Waits the given seconds of real time, yielding once per frame and ignoring Time.timeScale.
 */
using System.Collections;
using UnityEngine;

namespace Utils.Misc
{
    public static class CoroutineUtilities
    {
        public static IEnumerator WaitForRealTime(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            // Zero or negative seconds end without yielding a frame.
            while (Time.realtimeSinceStartup < end)
                yield return null;
        }
    }
}
