// Stand-in for Soomla Profile (plug-in not available here).
using UnityEngine;

namespace Soomla.Profile
{
	public static class SoomlaProfile
	{
		private static bool initialized;

		public static void Initialize()
		{
			if (initialized) return;
			initialized = true;
			Debug.Log("SoomlaProfile initialized");
		}
	}
}
