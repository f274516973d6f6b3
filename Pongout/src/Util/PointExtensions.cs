using System.Linq;
using Microsoft.Xna.Framework;

namespace Pongout.Util
{
	/// <summary>
	/// Extension methods for the point structure
	/// </summary>
	public static class PointExtensions
	{
		/// <summary>
		/// Gets a Vector2 representation of a point
		/// </summary>
		/// <param name="point">The point to source the Vector2 from</param>
		/// <returns>A Vector2 of the point given</returns>
		public static Vector2 ToVector2(this Point point)
		{
			// Integer point coordinates become exact float coordinates.
			return new Vector2( point.X, point.Y );
		}
	}
}
