// Stand-in for UnityEngine's coroutine types and scheduler (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// This is always done here, so a yield on it resumes on the next frame, whereas in Unity
		/// an asynchronous load can take several frames.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Www, Other }
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal Wait wait;
		internal int frame;
		internal double due;
		internal WWW www;
		internal Coroutine other;
	}

	internal static class CoroutineRunner
	{
		static readonly List<Coroutine> active = new List<Coroutine>();
		static bool endPhase;

		static int NextFrame { get { return EngineHost.InFrame ? Time.frameCount + 1 : Time.frameCount; } }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { routine = routine, owner = owner };
			active.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in active) if (c.owner == owner && c.routine == routine) c.done = true;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in active) if (ReferenceEquals(c.owner, owner)) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.done) return;
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.wait = Coroutine.Wait.Frame;
			c.frame = NextFrame;
			if (y is WaitForSeconds s) { c.wait = Coroutine.Wait.Seconds; c.due = Time.timeD + s.seconds; }
			else if (y is WaitForEndOfFrame) { c.wait = Coroutine.Wait.EndOfFrame; c.frame = EngineHost.InFrame && endPhase ? Time.frameCount + 1 : Time.frameCount; }
			else if (y is WWW w) { c.wait = Coroutine.Wait.Www; c.www = w; }
			else if (y is IEnumerator e)
			{
				Coroutine running = active.Find(x => !x.done && x.routine == e);
				c.other = running ?? Start(c.owner, e);
				if (!c.other.done) c.wait = Coroutine.Wait.Other;
			}
			else if (y is Coroutine o && !o.done) { c.wait = Coroutine.Wait.Other; c.other = o; }
		}

		static bool Ready(Coroutine c, int f)
		{
			if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; return false; }
			switch (c.wait)
			{
				case Coroutine.Wait.Frame: return c.frame <= f;
				case Coroutine.Wait.Seconds: return c.frame <= f && Time.timeD >= c.due - 1e-6;
				case Coroutine.Wait.EndOfFrame: return endPhase && c.frame <= f;
				case Coroutine.Wait.Www: c.www.WaitDone(); return true;
				default: return c.other.done;
			}
		}

		static void Run(bool end)
		{
			endPhase = end;
			int f = Time.frameCount;
			bool progressed = true;
			while (progressed)
			{
				progressed = false;
				foreach (Coroutine c in active.ToArray())
				{
					if (c.done || (c.wait == Coroutine.Wait.EndOfFrame) != end || !Ready(c, f)) continue;
					Advance(c);
					progressed = true;
				}
			}
			endPhase = false;
		}

		internal static void FramePhase() { Run(false); }
		internal static void EndOfFramePhase() { Run(true); }
		internal static void Cleanup() { active.RemoveAll(c => c.done); }
		internal static void Reset() { foreach (Coroutine c in active) c.done = true; active.Clear(); endPhase = false; }
	}
}
