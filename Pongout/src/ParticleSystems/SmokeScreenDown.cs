/*
 * Keeps every setting of SmokeScreenUp and changes only the direction in which each puff starts to
 * drift.
 */
using Microsoft.Xna.Framework;
using Pongout.StateManager;

namespace Pongout.ParticleSystems
{
    /// <summary>
    /// The smoke of SmokeScreenUp, drifting down.
    /// </summary>
    public class SmokeScreenDown : SmokeScreenUp
    {
        public SmokeScreenDown(GameScreen screen, int howManyEffects)
            : base(screen, howManyEffects)
        {
        }

        protected override Vector2 PickRandomDirection()
        {
            // Angles run from 255 to 285 degrees, and the negated sine makes Y positive, which is
            // down on screen.
            return Direction(270.0f);
        }
    }
}
