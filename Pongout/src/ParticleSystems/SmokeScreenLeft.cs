/*
 * Keeps every setting of SmokeScreenUp and changes only the direction in which each puff starts to
 * drift.
 */
using Microsoft.Xna.Framework;
using Pongout.StateManager;

namespace Pongout.ParticleSystems
{
    /// <summary>
    /// The smoke of SmokeScreenUp, drifting left.
    /// </summary>
    public class SmokeScreenLeft : SmokeScreenUp
    {
        public SmokeScreenLeft(GameScreen screen, int howManyEffects)
            : base(screen, howManyEffects)
        {
        }

        protected override Vector2 PickRandomDirection()
        {
            // Angles run from 165 to 195 degrees, so X stays near -1, which is left on screen.
            return Direction(180.0f);
        }
    }
}
