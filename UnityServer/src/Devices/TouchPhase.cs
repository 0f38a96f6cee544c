/*
 * Touch stages numbered from Began = 1 up to Cancelled = 5.
 */
namespace UnityServer.Devices
{
	public enum TouchPhase
	{
		Began = 1,
		Moved,
		Stationary,
		Ended,
		Cancelled
	}
}
