// Stand-in for the engine's coroutine types: what a coroutine may yield (WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, another Coroutine, an AsyncOperation) and the Coroutine handle itself.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		/// <summary>Nested IEnumerators yielded by the routine: the top one runs.</summary>
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int yieldFrame, yieldFixedStep;
		internal bool yieldedAtEndOfFrame;
		internal float resumeTime;
		internal bool done;
	}

	/// <summary>Resumes the coroutine once that many seconds of scaled time have passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A level loading in the background (Application.LoadLevelAsync): done once the level is loaded at the end of the frame.</summary>
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}
}
