/*
 * Device platform kinds; Any is 0, the others distinct single bits.
 */
namespace UnityServer
{
	public enum DeviceType
	{
		Any = 0,
		Unity = 1,
		iPhone = 2,
		Android = 4
	}
}
