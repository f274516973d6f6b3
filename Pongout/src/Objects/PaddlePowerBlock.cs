using Microsoft.Xna.Framework;
using Pongout.Physics;
using Pongout.PaddlePowers;
using PongoutData;

namespace Pongout.Objects
{
    /// <summary>
    /// A block that sends a paddle power of its kind to the player whose ball hits it. It loops
    /// its power's frames of the paddle power sprite sheet and takes hits like a brick.
    /// </summary>
    public class PaddlePowerBlock : AnimatedObject
    {
        private int hp; /*hits left*/
        private bool invun; /*is block invunerable?*/
        private BrickType btype; /*shape of the block*/
        private PaddlePower power; /*the power this block hands out*/

        /// <summary>
        /// Initalizes a new instance of the <see cref="PaddlePowerBlock"/> class.
        /// </summary>
        /// <param name="pos">The position.</param>
        /// <param name="start">The first frame of the power's animation.</param>
        /// <param name="end">The last frame of the power's animation.</param>
        /// <param name="type">The shape of the block.</param>
        /// <param name="power">The power handed out.</param>
        /// <param name="hp">The hp.</param>
        /// <param name="invun">if set to <c>true</c> [invun].</param>
        public PaddlePowerBlock(Vector2 pos, int start, int end, PP_BLOCK_TYPE type, PaddlePower power, int hp, bool invun)
            : base(pos, 100, 100, start, end, SPRITE_SHEET_TYPE.PaddlePower)
        {
            this.power = power;
            this.hp = hp;
            this.invun = invun;
            /*still and solid like a brick*/
            PhysicalInfo.WorldEffected = false;
            PhysicalInfo.Still = true;
            PhysicalInfo.Collideable = true;
            // The collision shape fills the frame, centred on it.
            if (type == PP_BLOCK_TYPE.Circle)
            {
                btype = BrickType.Circle;
                poly = new PolyCircle(new Vector2(Width, Height) / 2, Width / 2);
            }
            else
            {
                btype = BrickType.Square;
                poly = new AABB(Width, Height);
            }
            poly.centerOn(new Vector2(Width, Height) / 2 + Position);
        }

        #region Properties

        public int HitsLeft
        {
            get { return this.hp; }
            set { this.hp = value; }
        }

        public bool Invunerable
        {
            get { return this.invun; }
            set { this.invun = value; }
        }

        public BrickType Type
        {
            get { return this.btype; }
        }

        public PaddlePower PaddlePower
        {
            get { return this.power; }
        }

        #endregion

        /// <summary>
        /// The block's own power never leaves it, so it goes with the block.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.power.Dispose();
        }
    }
}
