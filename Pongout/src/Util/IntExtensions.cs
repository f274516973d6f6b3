namespace Pongout.Util
{
	/// <summary>
	/// Extension class for the int structure
	/// </summary>
	public static class IntExtensions
	{
		/// <summary>
		/// Casts an int to a float
		/// </summary>
		/// <param name="val">The int to cast</param>
		/// <returns>The int converted to a float</returns>
		public static float ToFloat(this int val)
		{
			// An int above 2^24 may lose precision as a float.
			return (float)val;
		}
	}
}
