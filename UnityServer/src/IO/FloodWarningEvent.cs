/*
 * Callback taking a single flag that tells whether flooding is happening.
 */
namespace UnityServer.IO
{
	public delegate void FloodWarningEvent(bool flooding);
}
