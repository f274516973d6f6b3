/*
 * Models the game ball: a circular collision shape whose tint shows which player owns it. While
 * the owner is in slow motion, physics moves a moving ball only half as far, but moveTo always
 * places it exactly. In a networked game the ball sends its position, velocity, spin and owner as
 * a broadcast. When a broadcast arrives, the ball applies that state, detaches itself from all
 * paddles and re-enables physics if it is moving, then finds its new owner by matching the network
 * gamer id.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Pongout.Physics;
using Pongout.World;
using Pongout.Networking;
using Pongout.Networking.Messages;
using PongoutData;


namespace Pongout.Objects
{
    public class Ball : ImageObject
    {

        /// <summary>
        /// Speeds are in world units per second; PhysicsManager scales velocity by elapsed
        /// milliseconds over 1000. For example, 150 moves 2.5 units in a 16.7 ms frame.
        /// </summary>
        public static float MAX_BALL_SPEED = 600f;
        public static float MIN_BALL_SPEED = 150f;
        public static float BALL_START_SPEED = 150F;
        public static float BALL_SPEED_UP = 25;
        public static float MAX_SIZE = 25;
        private Player owner;
        private bool hadCollision;

        public Player Owner 
        {
            get { return owner; }
            set { owner = value; tintBall();}
        }

        public bool HadACollision
        {
            get { return hadCollision; }
            set { hadCollision = value; }
        }

        /// <summary>
        /// Creates a new ball with the texture img located at position pos with width and height.
        /// </summary>
        /// <param name="img"></param>
        /// <param name="pos"></param>
        /// <param name="radius"></param>
        /// <param name="owner"> </param>
        public Ball(Texture2D img, Vector2 pos, float radius, Player owner)
            : base(img, pos, 1000)
        {
            this.owner = owner;
            this.PhysicalInfo.WorldEffected = true;
            this.PhysicalInfo.Still = false;
            this.PhysicalInfo.Collideable = true;
            // The circle is built around the origin and then moved so its centre sits at the
            // centre of the image's rectangle.
            this.PolyBounds = new PolyCircle(Vector2.Zero, radius);
            poly.centerOn(new Vector2(Width, Height) / 2 + Position);
            tintBall();
            hadCollision = false;
        }

        /// <summary>
        /// tints the ball based on the owner
        /// </summary>
        public void tintBall()
        {
            // A null owner and any player index other than One to Four both give white.
            if (owner == null)
            {
                this.Tint = Color.White;
            }
            else
            {
                if (owner.myPlayer == PlayerIndex.One)
                {
                    this.Tint = Color.Cyan;
                }
                else if (owner.myPlayer == PlayerIndex.Two)
                {
                    this.Tint = Color.Red;
                }
                else if (owner.myPlayer == PlayerIndex.Three)
                {
                    this.Tint = Color.Yellow;
                }
                else if (owner.myPlayer == PlayerIndex.Four)
                {
                    this.Tint = Color.LightGreen;
                }
                else
                {
                    this.Tint = Color.White;
                }
            }


        }

        /// <summary>
        /// Moves the ball regardless of paddle power
        /// </summary>
        /// <param name="val"></param>
        public override void moveBy(Vector2 val)
        {
            if (owner != null)
            {
                // In the owner's slow motion a moving ball covers half the distance; a ball at
                // rest still takes the full move, and moveTo places a moving one exactly.
                if (owner.isSlowMo)
                {
                    if (PhysicalInfo.Velocity.Length() > 0)
                    {
                        base.moveBy(val * 0.5f);
                    }
                    else
                    {
                        base.moveBy(val);
                    }
                }
                else
                {
                    base.moveBy(val);
                }
            }
            else
            {
                base.moveBy(val);
            }
        }

        /// <summary>
        /// Places the ball exactly, regardless of paddle power
        /// </summary>
        /// <param name="val"></param>
        public override void moveTo(Vector2 val)
        {
            // Goes through the base move with the exact offset, so the half-distance rule in
            // moveBy never shrinks the jump.
            base.moveBy(val - position);
        }

        public override void update(GameTime time)
        {
            base.update(time);
            // Keeps the drawn position on the polygon's top-left bounding corner after physics has
            // moved the polygon.
            Position = new Vector2(PolyBounds.minX(), PolyBounds.minY());
        }

        public void BroadcastInfo()
        {
            // Only queues the message; NetworkManager sends it on its next Update.
            BallInfoMessage msg = new BallInfoMessage(NetworkMessageName.BallBroadcast, this);
            NetworkManager.Instance.AddToSendList(msg);
        }

        public override void HandleNetworkMessage(NetworkMessage msg)
        {
            ItemNetworkMessage iMsg = msg as ItemNetworkMessage;
            if (iMsg == null)
                return;

            // Messages for other objects are ignored, although NetworkManager already routes by
            // id.
            if (iMsg.ItemId != this.ObjectId)
                return;

            switch (iMsg.MessageName)
            {
                case NetworkMessageName.BallBroadcast:
                    HandleBallBroadcast(iMsg as BallInfoMessage);
                    break;
            }
        }

        private void HandleBallBroadcast(BallInfoMessage msg)
        {
            this.moveTo(msg.Position);
            // Only a moving ball is freed from the paddles, so a broadcast of a ball at rest
            // leaves it held.
            if (msg.Velocity.Length() > 0)
            {
                foreach (Paddle p in Pongout.Instance.GameWorld.Paddles)
                {
                    p.removeBall(this);
                }
                PhysicalInfo.Still = false;
                PhysicalInfo.WorldEffected = true;
                Visible = true;
                PhysicalInfo.Collideable = true;
            }

            // Setting Velocity raises the velocity-changed notification in PhysicalProperties,
            // which can trigger the AI hook.
            PhysicalInfo.Velocity = msg.Velocity;
            PhysicalInfo.Spin = (float)msg.Spin;

            foreach (Paddle p in Pongout.Instance.GameWorld.Paddles)
            {
                if (p == null)
                    continue;
                // Each paddle owner's gamer is cast to NetworkGamer, and its Id is compared with
                // the ball owner id carried in the message. The first match sets the owner and
                // retints the ball; if none matches, the owner stays as it was.
                uint id = (p.Owner.Gamer as NetworkGamer).Id;
                if (id == msg.BallOwner)
                {
                    this.Owner = p.Owner;
                    break;
                }
            }
        }
    }
}
