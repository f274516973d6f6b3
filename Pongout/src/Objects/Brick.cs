using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.ParticleSystems;
using Pongout.BaddleBlocks;
using PongoutData;

namespace Pongout.Objects
{
    /// <summary>
    /// This class represents a block on world level
    /// </summary>
    class Brick : ImageObject, IDisposable
    {
        /// <summary>
        /// baseHp keeps the starting hp, so draw can work out the hits taken as baseHp - hp.
        /// </summary>
        public int hp; /*current hit left*/ private int baseHp = 0; /*for animation rendering of bricks*/
        public bool invun; /*is brick invunerable?*/ public BrickType btype; /*what type of brick is this*/ public PowerupType ptype; /*what type of power up if any*/
        private Texture2D damage1; /*top graphical layer for brick*/ private Texture2D damage2; /*tob graphical(2nd) layer for brick*/
        private BaddleBlock myBBlock; /*reference to baddle block if any*/ private Player owner; /*who owns this brick(if any)*/

        /// <summary>
        /// The side of the 32-pixel grid cell a brick sits in.
        /// </summary>
        public const int WIDTH = 32;

        /// <summary>
        /// Initalizes a new instance of the <see cref="Brick"/> class.
        /// </summary>
        /// <param name="img">The img.</param>
        /// <param name="pos">The position.</param>
        /// <param name="hp">The hp.</param>
        /// <param name="invun">if set to <c>true</c> [invun].</param>
        public Brick(Texture2D img, Vector2 pos, int hp, bool invun) : base(img, pos, 100){
            // hp and baseHp start equal, so no damage overlay shows until hp drops.
            this.baseHp = hp;
            this.hp = hp;
            this.invun = invun;
            this.btype = BrickType.None;
            /*normal physicis for collision check*/
            base.PhysicalInfo.WorldEffected = false;
            // These physics flags are repeated in the other constructor; keep both in sync.
            base.PhysicalInfo.Still = true;
            base.PhysicalInfo.Collideable = true;
        }

        /// <summary>
        /// Initalizes a new instance of the <see cref="Brick"/> class.
        /// </summary>
        /// <param name="img">The img.</param>
        /// <param name="pos">The position.</param>
        /// <param name="hp">The hp.</param>
        /// <param name="invun">if set to <c>true</c> [invun].</param>
        /// <param name="d1">The d1.</param>
        /// <param name="d2">The d2.</param>
        public Brick(Texture2D img, Vector2 pos, int hp, bool invun, Texture2D d1, Texture2D d2)
            : base(img, pos, 100)
        {
            // Only this constructor sets the overlays. The other leaves damage1 and damage2 null,
            // and draw then shows no damage.
            this.baseHp = hp;
            this.hp = hp;
            this.invun = invun;
            this.btype = BrickType.None;
            /*normal physicis for collision check*/
            base.PhysicalInfo.WorldEffected = false;
            base.PhysicalInfo.Still = true;
            base.PhysicalInfo.Collideable = true;
            /*damage effects*/
            this.damage1 = d1; this.damage2 = d2;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the hits left.
        /// </summary>
        /// <value>The hits left.</value>
        public int HitsLeft
        {
            // Writing hp leaves baseHp alone, so the overlays follow the new value.
            get { return this.hp; }
            set { this.hp = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this brick is invunerable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if invunerable; otherwise, <c>false</c>.
        /// </value>
        public bool Invunerable
        {
            get { return this.invun; }
            set { this.invun = value; }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public BrickType Type
        {
            get { return this.btype; }
        }

        /// <summary>
        /// Gets or sets the baddle block if any bound to this object
        /// </summary>
        /// <value>The baddle block.</value>
        public BaddleBlock BaddleBlock
        {
            get { return this.myBBlock; }
            set { this.myBBlock = value; }
        }

        /// <summary>
        /// Gets or sets the player who owns this brick, if any.
        /// </summary>
        /// <value>The owner.</value>
        public Player Owner
        {
            get { return this.owner; }
            set { this.owner = value; }
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws the brick + damage-overlays
        /// </summary>
        /// <param name="sBatch">The s batch.</param>
        /// <param name="cam">The cam.</param>
        public override void draw(SpriteBatch sBatch, global::Pongout.World.Camera cam)
        {
            base.draw(sBatch, cam);

            // Rectangle is a struct, so this copy can be moved without changing Bounds. Screen X =
            // world X - camera world X + camera screen X: 500 - 400 + 0 = 100.
            Rectangle drawLoc = this.Bounds;
            drawLoc.X = (int)(this.X - cam.WorldPosition.X + cam.ScreenPosition.X);
            drawLoc.Y = (int)(this.Y - cam.WorldPosition.Y + cam.ScreenPosition.Y);

            // Invulnerable bricks never show damage overlays.
            if (!invun)
            {
                // One hit shows damage1; two or more show both, with damage2 drawn on top. With
                // baseHp 3 and hp 1, both are drawn.
                if (baseHp - hp >= 1 && damage1 != null)
                    sBatch.Draw(damage1, drawLoc, this.Tint);
                if (baseHp - hp >= 2 && damage2 != null)
                    sBatch.Draw(damage2, drawLoc, this.Tint);
            }
        }

        #endregion

        #region Memory managment

        /// <summary>
        /// Base disposal runs first; here the overlay references are only cleared, not disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.damage1 = null;
            this.damage2 = null;
        }

        #endregion
    }
    
    /// <summary>
    /// This class represents a triangular shaped brick at the world level.
    /// </summary>
    class Triangle : Brick
    {
        /// <summary>
        /// Chooses the orientation of the RightTriangle collision polygon.
        /// </summary>
        protected HYP_FACING facing;
        /// <summary>
        /// Gets the type of the hyp face.
        /// </summary>
        /// <value>The type of the hyp face.</value>
        public HYP_FACING HypFacing
        {
            get { return this.facing; }
        }

        /// <summary>
        /// Initalizes a new instance of the <see cref="Triangle"/> class.
        /// </summary>
        /// <param name="img">The img.</param>
        /// <param name="pos">The position.</param>
        /// <param name="hp">The hp.</param>
        /// <param name="invun">if set to <c>true</c> [invun].</param>
        /// <param name="facing">The facing(type of triangle in general).</param>
        public Triangle(Texture2D img, Vector2 pos, int hp, bool invun, HYP_FACING facing)
            : base(img, pos, hp, invun)
        {
            // Replaces the None type set by the base constructor.
            this.btype = BrickType.Triangle;
            this.facing = facing;
            // The new polygon is built at the origin. The object is shifted there first and back
            // by pos afterwards, so both end up at pos.
            this.moveBy(pos * -1);
            base.poly = new Physics.RightTriangle(base.Width, base.Height, this.facing);
            this.moveBy(pos);
        }

        /// <summary>
        /// Initalizes a new instance of the <see cref="Triangle"/> class.
        /// </summary>
        /// <param name="img">The img.</param>
        /// <param name="pos">The position.</param>
        /// <param name="hp">The hp.</param>
        /// <param name="invun">if set to <c>true</c> [invun].</param>
        /// <param name="facing">The facing(type of triangle in general).</param>
        /// <param name="dmg1">The first texture damage overlay.</param>
        /// <param name="dmg2">The scond texture damage overlay.</param>
        public Triangle(Texture2D img, Vector2 pos, int hp, bool invun, HYP_FACING facing,
            Texture2D dmg1, Texture2D dmg2) : base(img, pos, hp, invun, dmg1, dmg2)
        {
            // Same order as the other constructor: set the type and facing, then rebuild the
            // polygon at the origin.
            this.btype = BrickType.Triangle;
            this.facing = facing;
            this.moveBy(pos * -1);
            base.poly = new Physics.RightTriangle(base.Width, base.Height, this.facing);
            this.moveBy(pos);
        }
    }
}
