/*
 * Defines a rectangular brick whose collision shape is an axis-aligned box the size of its
 * texture. Both constructors set the brick type and place the box so that it covers the area from
 * Position to Position plus the brick's size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.Physics;

namespace Pongout.Objects
{
    class Square : Brick
    {

        public Square(Texture2D img, Vector2 pos, int hp, bool invun) :
            base(img, pos, hp, invun)
        {
            btype = PongoutData.BrickType.Square;
            poly = new AABB(Width,Height);
            // The box is centred on Position plus half the size, which matches a top-left
            // Position; for a 40x20 brick at (100, 50) the centre is (120, 60).
            poly.centerOn(new Vector2(Width,Height)/2 + Position);
        }

        public Square(Texture2D img, Vector2 pos, int hp, bool invun, 
            Texture2D dmg1, Texture2D dmg2) : base(img,pos,hp, invun, dmg1, dmg2)
        {
            btype = PongoutData.BrickType.Square;
            poly = new AABB(Width, Height);
            poly.centerOn(new Vector2(Width, Height) / 2 + Position);
        }
        
        public override void update(GameTime time)
        {
            base.update(time);
        }

    }
}
