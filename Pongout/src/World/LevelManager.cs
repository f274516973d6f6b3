/*
 * Keeps a single shared catalogue of levels and answers name and index lookups against it.
 * loadLevels must run before ContentFile is assigned, because assigning the catalogue loads every
 * listed level through the stored content manager. Names can be filtered by the mode flags of the
 * loaded levels, or by crossing the catalogue's per-player-count index lists with its
 * per-game-type index lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using PongoutData;

namespace Pongout.World
{
    public class LevelManager
    {
        // purpose: allows for the searching of levels in the game.
        private static LevelManager instance;
        private List<Level> levels;
        private LevelManagerContent myContent;

        public static LevelManager Instance
        {
            get
            {
                // Created lazily on first access; the private constructor keeps this as the only
                // way to obtain an instance.
                if (instance == null)
                {
                    instance = new LevelManager();
                }
                return instance;
            }
        }
        private ContentManager content;

        public LevelManagerContent ContentFile
        {
            get
            { return myContent; }
            set
            {
                myContent = value;
                // The catalogue's levels are kept for the lookup by player count.
                foreach (string name in myContent.LevelNames)
                {
                    // Each level is built through GetLevel, so content must already be set by
                    // loadLevels; every assignment appends to the existing list.
                    levels.Add(GetLevel(name));
                }
            }
        }

        private LevelManager()
        {
            levels = new List<Level>();
        }

        public void loadLevels(ContentManager content)
        {
            this.content = content;
            Level.ContentManager = content;
        }

        public List<string> LevelNames(PongoutData.Game_Mode players)
        {
            List<string> namelist = new List<string>();

            foreach (Level l in levels)
            {
                // A level passes only if its Modes flags contain every bit of the requested value,
                // not just one of them.
                if ((l.Modes & players) == players)
                {
                    namelist.Add(l.Name);
                }
            }
            return namelist;
        }

        public List<string> LevelNames(PongoutData.Game_Mode players, PongoutData.Game_Mode gameType)
        {
            List<string> namelist = new List<string>();
            List<int> playerlist;
            List<int> fgtlist;

            List<int> indexlist = new List<int>();

            // Unrecognised player counts or game types fall back to empty lists, which makes the
            // result empty.
            switch (players)
            {
                case PongoutData.Game_Mode.OnePlayer:
                    playerlist = myContent.OnePlayer;
                    break;
                case PongoutData.Game_Mode.TwoPlayer:
                    playerlist = myContent.TwoPlayer;
                    break;
                case PongoutData.Game_Mode.ThreePlayer:
                    playerlist = myContent.ThreePlayer;
                    break;
                case PongoutData.Game_Mode.FourPlayer:
                    playerlist = myContent.FourPlayer;
                    break;
                default:
                    playerlist = new List<int>();
                    break;
            }
            switch (gameType)
            {
                case PongoutData.Game_Mode.LifeBaddle:
                    fgtlist = myContent.LifeBaddle;
                    break;
                case PongoutData.Game_Mode.TagBaddle:
                    fgtlist =  myContent.TagBaddle;
                    break;
                case PongoutData.Game_Mode.PointBaddle:
                    fgtlist = myContent.PointBaddle;
                    break;
                default:
                    fgtlist = new List<int>();
                    break;
            }

            // Keeps the indices found in both lists, in the player list's order, skipping
            // duplicates: player list [0, 2, 3] and game-type list [3, 0] give [0, 3].
            foreach (int i in playerlist)
            {
                foreach (int j in fgtlist)
                {
                    if (i == j && !(indexlist.Contains(i)))
                    {
                        indexlist.Add(i);
                    }
                }
            }
            
            foreach (int i in indexlist)
            {
                // Each index must be a valid position in the catalogue's LevelNames.
                namelist.Add(myContent.LevelNames[i]);
            }

            return namelist;
        }

        public Level GetLevel(string name)
        {
            // Each call wraps the loaded asset in a new Level, so callers never share one Level
            // object.
            return new Level(content.Load<LevelContent>("XmlLevels\\" + name));
        }
        public Level GetLevel(int index)
        {
            string name = myContent.LevelNames[index];
            return GetLevel(name);
        }

        public int LevelIndex(Level level)
        {
            // Returns -1 when the level's name is not in the catalogue.
            return myContent.LevelNames.IndexOf(level.Name);
        }
    }
}
