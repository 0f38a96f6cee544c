// Stand-in for the engine's MonoBehaviour: the script base class; coroutines, Invoke and print. The engine's
// messages (Awake, Start, Update, ...) are sent by Engine by name.
using System.Collections;

namespace UnityEngine {
	public partial class MonoBehaviour : Behaviour {
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time)); }
	}
}
