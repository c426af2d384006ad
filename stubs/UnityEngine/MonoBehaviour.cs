// Stand-in for UnityEngine.MonoBehaviour (engine not available here); callbacks are driven by EngineHost.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go is null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return CoroutineRunner.Start(this, routine);
		}
		public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public static void print(object message) { Debug.Log(message); }
	}
}
