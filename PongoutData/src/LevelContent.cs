namespace PongoutData
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// The data needed for a single level.
    /// </summary>
    public class LevelContent
    {
        private string m_sName;
        /// <summary>
        /// Starts as an empty list, so a level read with no bricks still has a non-null list; the
        /// setter can replace it, including with null.
        /// </summary>
        private List<LevelEntry> m_Entries = new List<LevelEntry>();
        /// <summary>
        /// Holds a Game_Mode flag set, so one level can allow several modes and player counts at
        /// once.
        /// </summary>
        private Game_Mode m_Modes;

        /// <summary>
        /// The name of the level
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        /// <summary>
        /// Every brick that exists in this level
        /// </summary>
        public List<LevelEntry> Entries
        {
            get { return m_Entries; }
            set { m_Entries = value; }
        }

        /// <summary>
        /// Which modes this level supports.
        /// </summary>
        public Game_Mode Modes
        {
            get { return m_Modes; }
            set { m_Modes = value; }
        }
    }
}
