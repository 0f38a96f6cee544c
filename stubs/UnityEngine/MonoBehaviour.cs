// Stand-in for the engine's MonoBehaviour: the script base class; coroutines, Invoke and print. The engine's
// messages (Awake, Start, Update, ...) are sent by Engine by name.
using System.Collections;

namespace UnityEngine {
	public partial class MonoBehaviour : Behaviour {
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }
		Coroutine StartCoroutine(string methodName, object value, bool hasValue) {
			object result = Engine.Invoke(this, methodName, value, hasValue, false);
			if (result is IEnumerator) return Engine.StartCoroutine(this, (IEnumerator)result, methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.methodName == methodName) c.done = true;
		}
		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.routine == routine) c.done = true;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time, repeatRate));
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this)); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName); }
		public bool IsInvoking() { return Engine.invokes.Exists(i => ReferenceEquals(i.target, this)); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => ReferenceEquals(i.target, this) && i.method == methodName); }
	}
}
