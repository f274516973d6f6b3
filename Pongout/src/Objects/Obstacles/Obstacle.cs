/*
 * Abstract base for all obstacles. It fixes the sprite sheet type to the obstacle sheet and leaves
 * each subclass to define, through doActoin, how it reacts when a ball collides with it.
 */
using System;
using Pongout.Objects;
using Pongout.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SpriteSheetRuntime;
using PongoutData;

namespace Pongout.Objects.Obstacles
{
    /// <summary>
    /// Represents a obstacle object. This is the base class for all obstacles in the game.
    /// </summary>
    public abstract class Obstacle : AnimatedObject 
    {
        #region Fields

        /// <summary>
        /// Static, so every obstacle shares one generator. Each constructor call replaces it with a
        /// new instance.
        /// </summary>
        protected static Random randNum;

        #endregion

        #region Initiailization

        public Obstacle(Vector2 pos, int drawOrder, int frameDur, int start, int end)
            :base(pos, drawOrder, frameDur, start, end, SPRITE_SHEET_TYPE.Obstacle) 
        {
            randNum = new Random();
            sSType = SPRITE_SHEET_TYPE.Obstacle;
        }

        public Obstacle(Vector2 pos, int drawOrder, int frameDur, String start, String end)
            : base(pos, drawOrder, frameDur, start, end)
        {
            randNum = new Random();
            // The string-frame base constructor takes no sheet type, so the obstacle sheet type is
            // assigned here.
            sSType = SPRITE_SHEET_TYPE.Obstacle;
        }
        #endregion

        /// <summary>
        /// Subclasses receive the colliding ball, the current game time and the collision result,
        /// and apply their effect from these.
        /// </summary>
        public abstract void doActoin(Ball workingBall, GameTime time, CollisionResult collision);
    }
}
