using System.Collections.Generic;
using Pongout.World;
using PongoutData;
using Pongout.Screens;

namespace Pongout.Util
{
    /// <summary>
    /// This class will hold the information about certain game settings made by the player
    /// </summary>
    public class GameSettings
    {
        /// <summary>
        /// The currently selected levels
        /// </summary>
        private List<Level> levels = new List<Level>();
        /// <summary>
        /// The list is replaced by reference; callers that keep the old list will not see the new
        /// one.
        /// </summary>
        public List<Level> LevelFiles
        {
            get { return levels; }
            set { levels = value; }
        }

        /// <summary>
        /// The number of players in the game
        /// </summary>
        private int players;
        public int NumberOfPlayers
        {
            get { return players; }
            set { players = value; }
        }

        /// <summary>
        /// The durration of the game
        /// </summary>
        private int gameDur = 10;
        /// <summary>
        /// Defaults to 10; the unit is set by whoever reads it.
        /// </summary>
        public int GameDurration
        {
            get { return gameDur; }
            set { gameDur = value; }
        }

        /// <summary>
        /// The percentage of max speed to set the ball to
        /// </summary>
        private float speed;
        /// <summary>
        /// Stored as given; this holder applies no range check.
        /// </summary>
        public float BallSpeedPercent
        {
            get { return speed; }
            set { speed = value; }
        }

        /// <summary>
        /// The percentage of the max spin to set the ball to
        /// </summary>
        private float spin;
        public float BallSpinPercent
        {
            get { return spin; }
            set { spin = value; }
        }

        /// <summary>
        /// The game mode selected
        /// </summary>
        private Game_Mode mode;
        public Game_Mode GameMode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// The settings on who is player and who is the AI
        /// </summary>
        private Game_Mode playerMode;
        /// <summary>
        /// Typed as Game_Mode, the same enum as GameMode, even though the summary describes player
        /// and AI assignment.
        /// </summary>
        public Game_Mode PlayerMode
        {
            get { return playerMode; }
            set { playerMode = value; }
        }

        /// <summary>
        /// The settings about the players
        /// </summary>
        private Spot[] playerInfo;
        /// <summary>
        /// Null until assigned, as no default array is created.
        /// </summary>
        public Spot[] PlayerInfos
        {
            get { return playerInfo; }
            set { playerInfo = value; }
        }

        private bool _Networked;
        public bool NetworkedGame
        {
            get { return _Networked; }
            set { _Networked = value; }
        }
    }
}
