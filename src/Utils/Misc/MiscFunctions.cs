/*
 * Provides two static helpers: an exponentially smoothed frame-rate meter and a depth-first search
 * of a Transform hierarchy by name. ResetFPS must run before GetFPS because it sets the smoothing
 * weight. Until then that weight is zero, so every reading is 0.
 */
using UnityEngine;

namespace Utils.Misc
{
    public static class MiscFunctions
    {
        static float FPS;
        static float MeanDeltaTime;
        static float _FPS_tau1;

        public static float _FPS_tau = 0;

        public static float FPS_tau
        {
            get { return _FPS_tau; }
        }

        public static void ResetFPS(float _tau)
        {
            FPS = 0;
            MeanDeltaTime = 0;

            _FPS_tau = _tau;
            _FPS_tau1 = 1 / (1 + _FPS_tau);
        }

        public static float GetFPS()
        {
            float DeltaTime = Time.unscaledDeltaTime;
            float FPS = 0;

            // Weighted running mean; with tau 9, each frame counts one tenth, e.g. a mean of 0.02
            // and a 0.01 s frame give 0.019.
            MeanDeltaTime = (DeltaTime + _FPS_tau * MeanDeltaTime) * _FPS_tau1;

            if (MeanDeltaTime != 0)
            {
                FPS = 1 / MeanDeltaTime;
            }

            return FPS;
        }


        public static Transform GetChild(Transform Parent, string ChildName)
        {
            if (string.IsNullOrEmpty(ChildName))
            {
                return null;
            }

            Transform child = Parent;

            // Parent itself is checked first, then children in order, recursively; the first match
            // found is returned, or null.
            if (child.name != ChildName)
            {
                child = null;

                foreach (Transform t in Parent)
                {
                    child = GetChild(t, ChildName);

                    if (child != null) { break; }
                }
            }

            return child;
        }
    }
}
