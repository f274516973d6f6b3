using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PongoutData;
using Pongout.World;

namespace Pongout.Objects
{
    /// <summary>
    /// This class is a brick that is a circle shape. It is mainly a convenient
    /// way to test circle collision with a object.
    /// </summary>
    class Circle : Brick
    {
        public Circle(Texture2D img, Vector2 pos, int hp, bool invun) : base(img, pos, hp, invun){
            base.btype = BrickType.Circle;
            // Centre at half the image size, radius half the width; a 32x32 image gives centre
            // (16,16) and radius 16. The radius uses integer division, so a 33 px width also gives
            // 16. Height does not affect the radius.
            base.poly = new Physics.PolyCircle(new Vector2(base.Width, base.Height) / 2, base.Width / 2);
            // Moves the circle onto the brick: its centre ends at Position plus half the size.
            this.poly.centerOn(new Vector2(base.Width, base.Height) / 2 + base.Position);
        }

        public Circle(Texture2D img, Vector2 pos, int hp, bool invun, Texture2D dmg1, Texture2D dmg2)
            : base(img, pos, hp, invun, dmg1, dmg2)
        {
            base.btype = BrickType.Circle;
            base.poly = new Physics.PolyCircle(new Vector2(base.Width, base.Height) / 2, base.Width / 2);
            this.poly.centerOn(new Vector2(base.Width, base.Height) / 2 + base.Position);
        }
    }
}
