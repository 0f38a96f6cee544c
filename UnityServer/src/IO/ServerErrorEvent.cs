/*
 * Server error callback taking an ObtaNoException as its only argument.
 */
namespace UnityServer.IO
{
	public delegate void ServerErrorEvent(ObtaNoException exception);
}
