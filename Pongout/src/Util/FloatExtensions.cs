using Microsoft.Xna.Framework;

namespace Pongout.Util
{
	/// <summary>
	/// Extension classes for the float structure
	/// </summary>
	public static class FloatExtensions
	{
		/// <summary>
		/// Cast a float into an int
		/// </summary>
		/// <param name="f">The float to cast</param>
		/// <returns>The float converted to an int</returns>
		public static int ToInt(this float f)
		{
			// Truncates toward zero: 2.7 gives 2 and -2.7 gives -2.
			return (int)f;
		}

		/// <summary>
		/// Cast a float into an int, but rounded to the nearest whole number
		/// </summary>
		/// <param name="f">The float to cast</param>
		/// <returns>The float converted to an int</returns>
		public static int ToIntRounded(this float f)
		{
			// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
			return f >= 0 ? (int)(f + 0.5f) : (int)(f - 0.5f);
		}
	}
}
