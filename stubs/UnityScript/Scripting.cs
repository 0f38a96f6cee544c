// Replaces UnityScript.Scripting's evaluation types (the domain and context an `eval` runs in) that scripts name.
namespace UnityScript.Scripting {
	public interface IEvaluationDomainProvider {
		EvaluationDomain GetEvaluationDomain();
		string[] GetImports();
	}

	// Holds what evaluations in one domain share.
	public class EvaluationDomain {
		public readonly System.Collections.Hashtable Cache = new System.Collections.Hashtable();
	}

	public abstract class EvaluationContext {
		public readonly IEvaluationDomainProvider ScriptContainer;
		protected EvaluationContext(IEvaluationDomainProvider container) { ScriptContainer = container; }
	}
}
