// Stand-in for the engine's coroutine types (UnityEngine): Coroutine (a running routine, which another routine can
// yield to wait for its end), YieldInstruction, WaitForSeconds (scaled time) and WaitForEndOfFrame.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Web, Routine }

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Wait wait;
		internal int yieldFrame;
		internal double resumeTime;
		internal WWW www;
		internal Coroutine inner;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal void WaitFor(object instruction)
		{
			yieldFrame = Time.frameCount;
			wait = Wait.NextFrame;
			if (instruction is WaitForSeconds)
			{
				wait = Wait.Seconds;
				resumeTime = Time.timeExact + ((WaitForSeconds)instruction).seconds;
			}
			else if (instruction is WaitForEndOfFrame)
			{
				wait = Wait.EndOfFrame;
			}
			else if (instruction is WWW)
			{
				wait = Wait.Web;
				www = (WWW)instruction;
			}
			else if (instruction is Coroutine)
			{
				wait = Wait.Routine;
				inner = (Coroutine)instruction;
			}
		}

		// Ready in the coroutine step after Update (end-of-frame waits are run separately).
		internal bool Ready()
		{
			switch (wait)
			{
				case Wait.NextFrame:
					return Time.frameCount > yieldFrame;
				case Wait.Seconds:
					return Time.frameCount > yieldFrame && Time.timeExact + 1e-5 >= resumeTime;
				case Wait.Web:
					// Simulated frames take no real time: the frame waits for the answer.
					return Time.frameCount > yieldFrame && www.WaitDone();
				case Wait.Routine:
					return inner.done;
				default:
					return false;
			}
		}
	}
}
