/*
 * Describes the level list content: level names, plus separate integer lists for each game mode
 * and player count.
 */
namespace PongoutData
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;

    public struct IntersectionTime
    {
        public float Time;
        public Vector2 Position;
    }

    public class LevelManagerContent
    {
        /// <summary>
        /// None of these lists is created here, so each stays null until content or code assigns
        /// it.
        /// </summary>
        public List<string> LevelNames { get; set; }
        public List<int> PointBaddle { get; set; }
        public List<int> TagBaddle { get; set; }
        public List<int> LifeBaddle { get; set; }

        public List<int> OnePlayer { get; set; }
        public List<int> TwoPlayer { get; set; }
        public List<int> ThreePlayer { get; set; }
        public List<int> FourPlayer { get; set; }
    }


}
