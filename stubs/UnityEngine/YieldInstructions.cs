// Stand-in for the engine's yield instructions: YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;         // what the last yield returned
		internal float resumeAt;      // for WaitForSeconds
		internal int frame;           // frame of the last step
		internal bool done;
		internal Coroutine waiter;    // the coroutine waiting for this one
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
	}
}
