/*
 * Builds a fixed, collideable image object whose collision polygon is a CornerPoly placed at the
 * given position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.Physics;

namespace Pongout.Objects
{
    class Corner: ImageObject
    {
        public Corner(Texture2D img, Vector2 pos, CORNER_POLY_CORNER corner) : base(img, pos, 100)
        {
            this.PhysicalInfo.WorldEffected = false;
            this.PhysicalInfo.Still = true;
            this.PhysicalInfo.Collideable = true;

            // Undone by the later moveBy(pos), so the object ends where it started while its
            // polygon is swapped.
            this.moveBy(-1 * pos);

            this.poly = new CornerPoly(corner);

            this.moveBy(pos);
        }
    }
}
