/*
 * Keeps every setting of SmokeScreenUp and changes only the direction in which each puff starts to
 * drift.
 */
using Microsoft.Xna.Framework;
using Pongout.StateManager;

namespace Pongout.ParticleSystems
{
    /// <summary>
    /// The smoke of SmokeScreenUp, drifting right.
    /// </summary>
    public class SmokeScreenRight : SmokeScreenUp
    {
        public SmokeScreenRight(GameScreen screen, int howManyEffects)
            : base(screen, howManyEffects)
        {
        }

        protected override Vector2 PickRandomDirection()
        {
            // Angles run from -15 to 15 degrees, so X stays near +1 and Y may tilt either way.
            return Direction(0.0f);
        }
    }
}
