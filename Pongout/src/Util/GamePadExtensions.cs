using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Pongout.Util
{
	/// <summary>
	/// Generic game pad extensions
	/// </summary>
    static public class GamePadExtensions
    {
		/// <summary>
		/// Get the number of connected controllers
		/// </summary>
		/// <returns>The integer of the number of connected controllers</returns>
		static public int GetNumberOfActiveControllers()
		{
			int ret = 0;
			// Checks the four XNA pad indices, One to Four.
			for( int i = 0; i < 4; i++ )
			{
				ret += GamePad.GetState((PlayerIndex)i).IsConnected ? 1 : 0;
			}

			return ret;
		}

    }
}
