/*
 * Groups two vectors, Gravity and Wind, as the world's properties.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Pongout.World
{
    public struct WorldProperties
    {
        public Vector2 Gravity, Wind;
    }
}
