/*
 * A menu entry that pairs its displayed text with a level file string, which can be read or
 * replaced through LevelFile.
 */
#region Using Statements
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
#endregion

namespace Pongout.Screens
{
    class LevelEntry : MenuEntry
    {
        
        private string level;

        public string LevelFile
        {
            get { return level; }
            set { level = value; }
        }

        public LevelEntry(string text, string level)
            : base(text)
        {
            this.level = level;
        }
    }
}
