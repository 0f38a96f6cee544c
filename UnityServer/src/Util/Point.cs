/*
 * Mutable 2D float point; ZERO builds a new (0, 0) instance on every read, so changing one doesn't
 * affect others.
 */
namespace UnityServer.Util
{
	public class Point
	{

		public float x;
		
		public float y;
		
		public Point (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
		
		public static Point ZERO {
			get {
				return new Point (0f, 0f);
			}
		}
		
	
	}
}
