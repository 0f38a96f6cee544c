// Replaces UnityScript.Scripting's evaluation types (the domain and context an `eval` runs in) that scripts name.
namespace UnityScript.Scripting {
	public interface IEvaluationDomainProvider {
		EvaluationDomain GetEvaluationDomain();
		string[] GetImports();
	}

	// What evaluations in one domain share; the scripts only create it.
	public class EvaluationDomain {
	}

	public abstract class EvaluationContext {
		// The scripts never read the container back.
		protected EvaluationContext(IEvaluationDomainProvider container) { }
	}
}
