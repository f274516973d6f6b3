using System;
using System.Linq;
using Pongout.Objects;
using Pongout.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Pongout.Sound;
using Pongout.World;
using Microsoft.Xna.Framework.Net;
using Pongout.Networking;
using Pongout.PaddlePowers;
using Pongout.Objects.Obstacles;
using Pongout.BaddleBlocks;

namespace Pongout.AI
{
    /// <summary>
    /// Routes each collision pair to a typed overload and applies the game rules: bounce, damage,
    /// tagging, scoring, sound and network sync for the host.
    /// </summary>
    public class CollisionHandler
    {
        GameWorld world;
        Screens.GameplayScreen screen;

        public CollisionHandler(GameWorld mworld, Screens.GameplayScreen mscreen)
        {
            world = mworld;
            screen = mscreen;
        }

        /// <summary>
        /// Either object in the pair may be the ball, so each ball rule is checked with the ball as
        /// Object1 and again as Object2. Ball pairs are tested before any paddle pair. A pair that
        /// matches no branch is ignored.
        /// </summary>
        public void handleCollision(CollisionResult collision,GameTime time)
        {
            Type t = collision.Object1.GetType();
            Type t2 = collision.Object2.GetType();

            BaseObject b = collision.Object1;
            BaseObject b2 = collision.Object2;

            Ball ball = collision.Object1 as Ball;
            Ball ball2 = collision.Object2 as Ball;

            Square sq = collision.Object1 as Square;
            Square sq2 = collision.Object2 as Square;

            Triangle tri = collision.Object1 as Triangle;
            Triangle tri2 = collision.Object2 as Triangle;

            Circle circle = collision.Object1 as Circle;
            Circle circle2 = collision.Object2 as Circle;

            Paddle paddle = collision.Object1 as Paddle;
            Paddle paddle2 = collision.Object2 as Paddle;

            Corner corner = collision.Object1 as Corner;
            Corner corner2 = collision.Object2 as Corner;

            PaddlePowerBlock pBlock = collision.Object1 as PaddlePowerBlock;
            PaddlePowerBlock pBlock2 = collision.Object2 as PaddlePowerBlock;

            Brick brick = collision.Object1 as Brick;
            LifeBar bar1 = collision.Object1 as LifeBar;
            LifeBar bar = collision.Object2 as LifeBar;

            Obstacle obs = collision.Object1 as Obstacle;
            Obstacle obs2 = collision.Object2 as Obstacle;

            // handle ball collisions depending on what they hit
            if (ball != null)
            {
                // ball ball collision
                if (ball2 != null)
                {
                    // Ball-ball is resolved once per pair. Both balls are moved and reflected
                    // inside a single call.
                    handleCollision(ball, ball2, collision);
                    return;
                }
                // ball <-> square, tri, circle collision
                if(sq2 != null || tri2 != null || circle2!= null)
                {
                    // Squares, triangles and circles are all handled as bricks. The brick overload
                    // relies on the other object being a Brick.
                    handleCollision(collision.Object1 as Ball,collision.Object2 as Brick, collision, time);
                    return;
                }
                if (paddle2 != null)
                {
                    // ball and paddle collision
                    handleCollision(ball,paddle2, collision);
                    return;
                }
                if (corner2 != null)
                {
                    handleCollision(ball, corner2, collision);
                    return;
                }
                if (pBlock2 != null)
                {
                    handleCollision(ball, pBlock2, collision, time);
                    return;
                }
                if (bar != null)
                {
                    handleCollision(ball, bar, collision);
                    return;
                }
                if (obs2 != null)
                {
                    handleCollision(ball, obs2, collision, time);
                    return;
                }
            }
            // ball2 is not null
            else if (ball2 != null)
            {
                // ball ball
                if (ball != null)
                {
                    handleCollision(ball, ball2, collision);
                    return;
                }
                // ball square, tri, circle
                if(sq != null || tri != null || circle != null)
                {
                    handleCollision(ball2, brick , collision, time);
                    return;
                }
                if (paddle != null)
                {
                    // ball and paddle collision
                    handleCollision(ball2, paddle, collision);
                    return;
                }
                if (corner != null)
                {
                    handleCollision(ball2, corner, collision);
                    return;
                }
                if (pBlock != null)
                {
                    handleCollision(ball2, pBlock, collision, time);
                    return;
                }
                if (bar1 != null)
                {
                    handleCollision(ball2, bar1, collision);
                    return;
                }
                if (obs != null)
                {
                    handleCollision(ball2, obs, collision, time);
                    return;
                }
            }

            // at this point we are entirly handling paddle VS non ball collisions
            else if (paddle != null && corner2 != null)
            {
                handleCollision(paddle, corner2, collision);
                return;
            }
            else if (paddle2 != null && corner != null)
            {
                handleCollision(paddle2, corner, collision);
                return;
            }
            // paddle and power
            else if (paddle != null && b2 is PaddlePowers.PaddlePower)
            {
                // A falling power touching a paddle is picked up by that paddle's owner.
                handleCollision(paddle, b2 as PaddlePowers.PaddlePower, collision);
                return;
            }
            else if (paddle2 != null && b is PaddlePowers.PaddlePower)
            {
                handleCollision(paddle2, b as PaddlePowers.PaddlePower, collision);
                return;
            }
        }

        #region ball collisions
        // this is called when two balls collide
        void handleCollision(Ball b1, Ball b2, CollisionResult collision)
        {
            // reset the spin
            b1.PhysicalInfo.Spin = 0.0f;
            b2.PhysicalInfo.Spin = 0.0f;

            // create the a directional vector
            Vector2 c2dirFromC1 = b1.poly.CenterPoint - b2.poly.CenterPoint;

            // normalize it
            c2dirFromC1.Normalize();

            // create the a directional vector
            Vector2 c1dirFromC2 = b2.poly.CenterPoint - b1.poly.CenterPoint;

            // normalize it
            c1dirFromC2.Normalize();

            // move each object away from each other
            b1.moveBy(c2dirFromC1);
            b2.moveBy(c1dirFromC2);

            // flip the velocity vectors (bounce off of each other)
            b1.PhysicalInfo.Velocity = Vector2.Reflect(b1.PhysicalInfo.Velocity, c2dirFromC1);
            b2.PhysicalInfo.Velocity = Vector2.Reflect(b2.PhysicalInfo.Velocity, c1dirFromC2);

            // play the sound for hitting the ball
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("BallBallHit");

            // set the HadACollision flag
            b1.HadACollision = true;
            b2.HadACollision = true;
        }

        // this is called when a Ball is hit by an Obstacle
        void handleCollision(Ball ball, Obstacle obs, CollisionResult collision, GameTime time)
        {
            // reset the spin of the ball
            ball.PhysicalInfo.Spin = 0.0f;

            // do the thing the obstacle is supposed to do when the ball hits it
            obs.doActoin(ball, time, collision);
        }

        // this is called when a ball is hit by a Brick
        void handleCollision(Ball ball, Brick brick, CollisionResult collision, GameTime time)
        {
            // set the ball to have no spin
            ball.PhysicalInfo.Spin = 0.0f;

            // check to see if the brick had a baddle block
            if (brick.BaddleBlock != null && brick.ptype != PongoutData.PowerupType.None)
            {
                // only do the baddle block stuff if it isnt sitting at 0
                brick.BaddleBlock.doEffect(ball,world, collision, time);
            }
           
            // create the a directional vector
            Vector2 move;
            // A circle bounces along the line between the two centres. Other shapes bounce off the
            // normal of the edge that was hit, found by rotating the edge line 90 degrees.
            if (brick.Type == PongoutData.BrickType.Circle)
            {
                move = ball.poly.CenterPoint - brick.poly.CenterPoint;
            }
            else
            {

                Vector2 closestEdge = brick.poly.getClosestEdge(ball.poly.CenterPoint).Line;
                move = new Vector2(-collision.closestEdge.Line.Y, collision.closestEdge.Line.X);
            }
            
            // normalize it
            move.Normalize();

            // Components under 0.01 are snapped to zero so that near-axis-aligned hits reflect
            // exactly on one axis. For example, a normal of (0.005, 0.99999) becomes (0, 0.99999).
            if (Math.Abs(move.Y) < 0.01)
            {
                move.Y = 0;
            }

            if (Math.Abs(move.X) < 0.01)
            {
                move.X = 0;
            }

            // move the object away
            ball.moveBy( move);

            // flip the velocity vector (bounce off of the wall)
            ball.PhysicalInfo.Velocity = Vector2.Reflect(ball.PhysicalInfo.Velocity, move);
            
            // set the HadACollisionFlag
            ball.HadACollision = true;

            // as long as the brick isnt invunerable
            if (brick.Invunerable == false)
            {
                // check for tag mode
                if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.TagBaddle)
                {
                    // if this brick belongs to the player or if it is a baddle block
                    if (brick.Owner == ball.Owner || brick.BaddleBlock != null)
                    {
                        // take normal damage
                        normalBrickHit(ball, brick);
                    }
                    // if not
                    else
                    {
                        // tag the brick and get points for it
                        tagBrickHit(ball, brick);
                    }
                }
                // if its normal mode
                else
                {
                    // take normal damage
                    normalBrickHit(ball, brick);
                }
            }
            // is invunerable
            else
            {
                // Hitting an invulnerable brick rotates the ball a little. Without this, a ball
                // could bounce between indestructible surfaces on the same path forever.
                applyRandomAngle(ball);

                // Only the host broadcasts the changed ball state, so clients stay in sync with
                // its random angle.
                if (NetworkManager.Instance.IsNetworked && NetworkManager.Instance.LocalGamer.IsHost)
                {
                    ball.BroadcastInfo();
                }
                // play the cue
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("invunerableHit");
            }
            // Each brick hit gives multipliers a chance to expire. checkToKill is asked for each
            // multiplier, and the ones that report true are removed.
            for (int i = 0; i < Player.allMultipliers.Count;i++)
            {
                if (Player.allMultipliers.ElementAt(i).checkToKill(time))
                {
                    Player.allMultipliers.RemoveAt(i);
                    // The next multiplier has moved into slot i, so i is stepped back.
                    i--;
                }
            }
        }

        /// <summary>
        /// A brick hit in normal scoring: one hit point is taken off, and the brick is removed and
        /// disposed at zero. Removal is credited to the ball's owner.
        /// </summary>
        void normalBrickHit(Ball ball, Brick brick)
        {
            ball.Owner.bricksHit++;
            // add the points earned for hitting the brick
            ball.Owner.addToScore(Player.BRICK_HIT);

            // subtract the number of hits left
            brick.HitsLeft--;

            // if its out of hits
            if (brick.HitsLeft == 0)
            {
                                ball.Owner.addToScore(Player.BRICK_KILLED);
                // play the destory sound
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("blockBreak");

                // remove the object from the world
                world.removeObject(brick, ball.Owner);
                brick.Dispose();
            }
            // if the brick didnt die
            else
            {
                // play the cue
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("blockHit");
            }
        }

        /// <summary>
        /// In tag mode, hitting another player's or a neutral brick changes its owner instead of
        /// damaging it. Tag counters are updated, and the brick is recoloured to the new owner.
        /// </summary>
        void tagBrickHit(Ball ball, Brick brick)
        {
            ball.Owner.bricksHit++;
            // add the points earned for hitting the brick
            ball.Owner.addToScore(Player.BRICK_HIT);

            // play the cue
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("blockHit");

            // if the brick is neutral
            if (brick.Owner == null)
            {
                // give the player points and up the tags
                ball.Owner.addToScore(Player.TAG_NEUTRAL_BRICK);
                ball.Owner.tags++; 
            }
            // if the brick belonged to someone else
            else
            {
                // award points to the brick hitter
                ball.Owner.addToScore(Player.TAG_OTHER_BRICK);
                ball.Owner.tags++;
                ball.Owner.tagsTaken++;
                brick.Owner.tagsLost++;
            }
            // set the owner to this player
            brick.Owner = ball.Owner;

            // figure out the name of the player
            string name = "";
            // Player index picks the colour folder: One blue, Two red, Three yellow, Four green.
            // Any other index leaves the name empty.
            if (brick.Owner.myPlayer == PlayerIndex.One)
                name = "blue";
            if (brick.Owner.myPlayer == PlayerIndex.Two)
                name = "red";
            if (brick.Owner.myPlayer == PlayerIndex.Three)
                name = "yellow";
            if (brick.Owner.myPlayer == PlayerIndex.Four)
                name = "green";

            Texture2D color = null;
            int pointer = 0;
            // The texture path depends on the brick shape. Triangles also depend on which way the
            // hypotenuse faces, because each orientation has its own image.
            if (brick.btype == PongoutData.BrickType.Square)
            {
                World.Level.StringTable.LoadTexture("Squares\\" + name, out pointer);
                color = World.Level.StringTable.GetTexture(pointer);
            }
            if (brick.btype == PongoutData.BrickType.Circle)
            {
                World.Level.StringTable.LoadTexture("Circles\\" + name, out pointer);
                color = World.Level.StringTable.GetTexture(pointer);
            }
            if (brick.btype == PongoutData.BrickType.Triangle)
            {
                Triangle tri = (Triangle) brick;

                if (tri.HypFacing == PongoutData.HYP_FACING.BottomLeft)
                {
                    World.Level.StringTable.LoadTexture("Triangles\\BottomLeft\\" + name, out pointer);
                    color = World.Level.StringTable.GetTexture(pointer);
                }
                if (tri.HypFacing == PongoutData.HYP_FACING.BottomRight)
                {
                    World.Level.StringTable.LoadTexture("Triangles\\BottomRight\\" + name, out pointer);
                    color = World.Level.StringTable.GetTexture(pointer);
                }
                if (tri.HypFacing == PongoutData.HYP_FACING.TopLeft)
                {
                    World.Level.StringTable.LoadTexture("Triangles\\TopLeft\\" + name, out pointer);
                    color = World.Level.StringTable.GetTexture(pointer);
                }
                if (tri.HypFacing == PongoutData.HYP_FACING.TopRight)
                {
                    World.Level.StringTable.LoadTexture("Triangles\\TopRight\\" + name, out pointer);
                    color = World.Level.StringTable.GetTexture(pointer);
                }
            }
            // Image is set to null if no shape or facing matched.
            brick.Image = color;
        }
        // called when a wall and ball collide
        void handleCollision(Ball ball, Corner corner, CollisionResult collision)
        {
            ball.PhysicalInfo.Spin = 0.0f;
           
            // create the move vector
            Vector2 move = new Vector2(collision.closestEdge.Line.Y, -collision.closestEdge.Line.X);

            // normalize it
            move.Normalize();

            // move the object away
            ball.moveBy(move);

            // flip the velocity vector (bounce off of the wall)
            ball.PhysicalInfo.Velocity = Vector2.Reflect(ball.PhysicalInfo.Velocity,move);
            
            // play the cue
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("invunerableHit");
        }

        // called when a ball is hit by a paddle
        void handleCollision(Ball ball, Paddle paddle, CollisionResult collision)
        {
            // Every paddle contact is recorded for the paddle owner against the ball owner's
            // index, even when no side test below matches.
            paddle.Owner.addBallHit(ball.Owner.myPlayer);
            
            // get some points that we'll need for maths!
            Vector2 ballC = ball.poly.CenterPoint;

            // create the move vector
            Vector2 move = new Vector2(collision.closestEdge.Line.Y, -collision.closestEdge.Line.X);

            // normalize it
            move.Normalize();

            // get the direction from the paddle to the ball
            Vector2 pTob = ball.poly.CenterPoint - paddle.poly.CenterPoint;

            // normalize it
            pTob.Normalize();

            // move the ball twice away
            ball.moveBy(pTob*2);

            // flip the velocity vector (bounce off of the wall)
            ball.PhysicalInfo.Velocity = Vector2.Reflect(ball.PhysicalInfo.Velocity, move);
            
            // create min and max variables
            float min = 0;
            float max = 0;

            // if the ball hit the top of the paddle
            if (ballC.Y <= paddle.poly.minY( )
                && ball.poly.maxX() >= paddle.poly.minX() &&
                ball.poly.minX() <= paddle.poly.maxX())
            {
                // get the sides of the paddle
                min = paddle.poly.minX();
                max = paddle.poly.maxX();

                // figure out the relative value of the hit point
                float relativeValue = 91 * ((ballC.X - min) / ((max - min))) - 46;

                // convert it to radians
                relativeValue = MathHelper.ToRadians(relativeValue);

                // give it a little speedup
                float bvel = speedUp(ball.PhysicalInfo.Velocity.Length());

                // create the velocity vector
                Vector2 ballVelocity = new Vector2((float)Math.Sin(relativeValue), (float)Math.Cos(relativeValue));

                // normalize it
                ballVelocity.Normalize();

                // apply the speed
                ballVelocity *= bvel;

                // flip the y (we are hitting the top so it should be flipped geronimo)
                ballVelocity.Y = ballVelocity.Y * -1;

                // set the ball to its new velocity
                ball.PhysicalInfo.Velocity = ballVelocity;

                // Spin grows with paddle speed and with ball speed. While the ball is at or under
                // max speed the divisor runs from 6 down to 4. At full paddle speed the spin is
                // pi/6 for a stopped ball and pi/4 for a ball at max speed. The sign is flipped
                // relative to the bottom face so that the curl matches the side struck.
                ball.PhysicalInfo.Spin = -(paddle.PhysicalInfo.Velocity.X / Paddle.MAX_PADDLE_SPEED) * (float)Math.PI / (2 * (1 - ball.PhysicalInfo.Velocity.Length() / Ball.MAX_BALL_SPEED) + 4);

                // Score and ownership change only when the new velocity leaves the face that was
                // hit. On the top, that means Y is negative.
                if (ball.PhysicalInfo.Velocity.Y < 0)
                {
                    if (ball.Owner == paddle.Owner)
                    {
                        paddle.Owner.addToScore(Player.MY_BALL_HIT_SCORE);
                    }
                    else
                    {
                        paddle.Owner.addToScore(Player.OTHER_BALL_HIT_SCORE);
                        ball.Owner = paddle.Owner;
                    }
                }
            }
            // hits bottom
            else if (ballC.Y >= paddle.poly.maxY() &&
                ball.poly.maxX() >= paddle.poly.minX() &&
                ball.poly.minX() <= paddle.poly.maxX())
            {
                // get the sides of the paddle
                min = paddle.poly.minX();
                max = paddle.poly.maxX();

                // figurue out the relative value of the hit point
                float relativeValue = 0.0f;
                relativeValue = 91 * ((ballC.X - min) / ((max - min))) - 46;

                // convert it to radians
                relativeValue = MathHelper.ToRadians(relativeValue);

                // apply a slight speedup
                float bvel = speedUp(ball.PhysicalInfo.Velocity.Length()); 

                // create the velocity vector
                Vector2 ballVelocity = new Vector2((float)Math.Sin(relativeValue), (float)Math.Cos(relativeValue));

                // normalize it
                ballVelocity.Normalize();

                // apply the speed
                ballVelocity *= bvel;

                // set the ball to its new velocity
                ball.PhysicalInfo.Velocity = ballVelocity;

                ball.PhysicalInfo.Spin = paddle.PhysicalInfo.Velocity.X / Paddle.MAX_PADDLE_SPEED * (float)Math.PI / (2 * (1 - ball.PhysicalInfo.Velocity.Length() / Ball.MAX_BALL_SPEED) + 4);

                if (ball.PhysicalInfo.Velocity.Y > 0)
                {
                    if (ball.Owner == paddle.Owner)
                    {
                        paddle.Owner.addToScore(Player.MY_BALL_HIT_SCORE);
                    }
                    else
                    {
                        paddle.Owner.addToScore(Player.OTHER_BALL_HIT_SCORE);
                        ball.Owner = paddle.Owner;
                    }
                }
            }
            // hit left side
            else if (ballC.X <= paddle.poly.minX() &&
                ball.poly.maxY() >= paddle.poly.minY() &&
                ball.poly.minY() <= paddle.poly.maxY())
            {
                // get the sides of the paddle
                min = paddle.poly.minY();
                max = paddle.poly.maxY();

                // figure out the relative value of the hit point
                float relativeValue = 0.0f;
                relativeValue = 91 * ((ballC.Y - min) / ((max - min))) - 46;

                // convert it to radians
                relativeValue = MathHelper.ToRadians(relativeValue);

                // apply a slight speedup
                float bvel = speedUp(ball.PhysicalInfo.Velocity.Length());

                // create the velocity vector
                Vector2 ballVelocity = new Vector2((float)Math.Cos(relativeValue), (float)Math.Sin(relativeValue));

                // normalize it
                ballVelocity.Normalize();

                // apply the speed
                ballVelocity *= bvel;

                // flip the x of the velocity (we should be hitting the left side now)
                ballVelocity.X = ballVelocity.X * -1;

                // set the ball to its new velocity
                ball.PhysicalInfo.Velocity = ballVelocity;

                ball.PhysicalInfo.Spin = paddle.PhysicalInfo.Velocity.Y / Paddle.MAX_PADDLE_SPEED * (float)Math.PI / (2 * (1 - ball.PhysicalInfo.Velocity.Length() / Ball.MAX_BALL_SPEED) + 4);

                if (ball.PhysicalInfo.Velocity.X < 0)
                {
                    if (ball.Owner == paddle.Owner)
                    {
                        paddle.Owner.addToScore(Player.MY_BALL_HIT_SCORE);
                    }
                    else
                    {
                        paddle.Owner.addToScore(Player.OTHER_BALL_HIT_SCORE);
                        ball.Owner = paddle.Owner;
                    }
                }
            }
            // hits right side
            else if (ballC.X >= paddle.poly.maxX() &&
               ball.poly.maxY() >= paddle.poly.minY() &&
               ball.poly.minY() <= paddle.poly.maxY())
            {
                // get the sides of the paddle
                min = paddle.poly.minY();
                max = paddle.poly.maxY();

                // figure out the relative value of the hit point
                float relativeValue = 0.0f;
                relativeValue = 91 * ((ballC.Y - min) / ((max - min))) - 46;

                // convert it to radians
                relativeValue = MathHelper.ToRadians(relativeValue);

                // apply the slight speedup
                float bvel = speedUp(ball.PhysicalInfo.Velocity.Length());

                // create the velocity vector
                Vector2 ballVelocity = new Vector2((float)Math.Cos(relativeValue), (float)Math.Sin(relativeValue));

                // normalize it
                ballVelocity.Normalize();

                // give it some speedup
                ballVelocity *= bvel;

                // set the ball to its new velocity
                ball.PhysicalInfo.Velocity = ballVelocity;

                ball.PhysicalInfo.Spin = -(paddle.PhysicalInfo.Velocity.Y / Paddle.MAX_PADDLE_SPEED) * (float)Math.PI / (2 * (1 - ball.PhysicalInfo.Velocity.Length() / Ball.MAX_BALL_SPEED) + 4);

                if (ball.PhysicalInfo.Velocity.X > 0)
                {
                    if (ball.Owner == paddle.Owner)
                    {
                        paddle.Owner.addToScore(Player.MY_BALL_HIT_SCORE);
                    }
                    else
                    {
                        paddle.Owner.addToScore(Player.OTHER_BALL_HIT_SCORE);
                        ball.Owner = paddle.Owner;
                    }
                }
            }
            // Scales spin by the spin setting: 0 gives x0.5 and 1 gives x2.25. The scaled value is
            // then added to the owner's spin total.
            ball.PhysicalInfo.Spin *= (0.5f + Pongout.Instance.GameSettings.BallSpinPercent*(1.75f));
            ball.Owner.totalSpin += Math.Abs(ball.PhysicalInfo.Spin);

            // Only the host broadcasts the ball after a paddle hit. Clients rely on this for the
            // new direction.
            if (NetworkManager.Instance.IsNetworked && NetworkManager.Instance.LocalGamer.IsHost)
            {
                ball.BroadcastInfo();
            }
            
            // play the cue
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("paddleHit");
        }
        #endregion

        #region paddle collisions
        // called when a paddle is hit by a brick
        // currently not in use since the corners are on the paddle and not on the bricks
        void handleCollision(Paddle paddle, Brick brick, CollisionResult collision)
        {
        }

        // if a paddle and wall hit
        void handleCollision(Paddle paddle, Corner corner, CollisionResult collision)
        {
            // create the move vector
            Vector2 move = paddle.PhysicalInfo.Velocity;

            // normalize it
            move.Normalize();

            // make it a bigger value to make the colliding kickback stronger
            move *= -2;

            // move the object away
            paddle.moveBy( move);

            // set the object to a velocity of 0
            paddle.PhysicalInfo.Velocity = Vector2.Zero;
        }

        // if a paddle and a power colide
        void handleCollision(Paddle paddle, PaddlePower pPower, CollisionResult collision)
        {
            // The power leaves the world before being stored, so it stops falling and cannot be
            // picked up twice.
            world.removeObject(pPower);
            pPower.State = PADDLE_POWER_STATE.Stored;
            paddle.Owner.addPaddlePower(pPower);
        }
        #endregion

        #region powerd up brick collision
        /// <summary>
        /// Bounces the ball like a normal brick and spawns a falling paddle power of the block's
        /// type aimed at the ball's owner. The block then takes damage unless it is invulnerable.
        /// </summary>
        void handleCollision(Ball ball, PaddlePowerBlock brick, CollisionResult collision, GameTime time)
        {
            // set the ball to have no spin
            ball.PhysicalInfo.Spin = 0.0f;

            Vector2 move;
            // if we are hitting a circle it doesn't count like a square
            if (brick.Type == PongoutData.BrickType.Circle)
            {
                move = ball.poly.CenterPoint - brick.poly.CenterPoint;
            }
            else
            {

                Vector2 closestEdge = brick.poly.getClosestEdge(ball.poly.CenterPoint).Line;
                // This edge normal is rotated the opposite way from the one in the plain brick
                // handler.
                move = new Vector2(collision.closestEdge.Line.Y, -collision.closestEdge.Line.X);
            }

            // normalize it
            move.Normalize();

            if (Math.Abs(move.Y) < 0.01)
            {
                move.Y = 0;
            }

            if (Math.Abs(move.X) < 0.01)
            {
                move.X = 0;
            }

            // move the object away
            ball.moveBy(move);

            // flip the velocity vector (bounce off of the wall)
            ball.PhysicalInfo.Velocity = Vector2.Reflect(ball.PhysicalInfo.Velocity, move);

            // set the HadACollision flag
            ball.HadACollision = true;
           
            // A type not listed here spawns no power, but the block still takes damage.
            PaddlePower pPower = null;
            // create a paddle power based on the powerup
            switch (brick.PaddlePower.Type)
            {
                case PongoutData.PADDLE_POWER_TYPE.SmokeScreen:
                {
                    pPower = new SmokeScreen(world,brick.PaddlePower.State);
                    break;
                }
                case PongoutData.PADDLE_POWER_TYPE.SlowMo:
                {
                    pPower = new SlowMo(world, brick.PaddlePower.State);
                    break;
                }
                case PongoutData.PADDLE_POWER_TYPE.Reversal:
                {
                    pPower = new Reversal(world, brick.PaddlePower.State);
                    break;
                }
                case PongoutData.PADDLE_POWER_TYPE.BallSteal:
                {
                    pPower = new BallSteal(world, brick.PaddlePower.State);
                    break;
                }

            }
            // make the paddle power fall towards the ball's owner
            if (pPower != null)
            {
                // A power spawns on every hit of the block, not only the killing hit.
                pPower.fallTowards(ball.Owner, brick.Position);
            }

            // as long as the brick isnt invunerable
            if (brick.Invunerable == false)
            {
                ball.Owner.bricksHit++;

                // add the points earned for hitting the brick
                ball.Owner.addToScore(Player.BRICK_HIT);

                // subtract the number of hits left
                brick.HitsLeft--;

                if (brick.HitsLeft == 0)
                {
                                        ball.Owner.addToScore(Player.BRICK_KILLED);
                    // play the destory sound
                    SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("blockBreak");

                    // remove the object from the world
                    world.removeObject(brick, ball.Owner);

                    brick.Dispose();
                }
                // if the brick didnt die
                else
                {
                    // play the cue
                    SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("blockHit");
                }
            }
            // is invunerable
            else
            {
                applyRandomAngle(ball);

                // As for plain bricks, the host broadcasts the ball's new angle.
                if (NetworkManager.Instance.IsNetworked && NetworkManager.Instance.LocalGamer.IsHost)
                {
                    ball.BroadcastInfo();
                }

                // play the cue
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("invunerableHit");
            }

            // Same multiplier expiry pass as for plain bricks.
            for (int i = 0; i < Player.allMultipliers.Count; i++)
            {
                if (Player.allMultipliers.ElementAt(i).checkToKill(time))
                {
                    Player.allMultipliers.RemoveAt(i);
                    // The next multiplier has moved into slot i, so i is stepped back.
                    i--;
                }
            }
        }
        #endregion

        #region LifeBar and Ball Collision
        void handleCollision(Ball ball, LifeBar bar, CollisionResult collision)
        {
            // A ball only takes a life from another player's bar. A bar hit by its owner's own
            // ball is left alone.
            if (ball.Owner.myPlayer != bar.Owner.myPlayer)
            {
                // The bar stops colliding as soon as it is hit, so a ball overlapping it on later
                // frames cannot take more lives while it plays its dying state.
                bar.PhysicalInfo.Collideable = false; 
                bar.State = LifeState.Dying;
                bar.Owner.Lives--;
                ball.Owner.addToScore(Player.TAKE_PLAYER_LIFE);
                ball.Owner.livesTaken++;

                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("LifeBarHit");

                // Particles are placed in screen space by adding the camera offset to the world
                // position.
                screen.emitLifeBarHitParticles(ball.poly.CenterPoint + world.Camera.ScreenPosition);
                // Zero or fewer lives knocks the player out. The knockout bonus is added on top of
                // the life-taking score.
                if (bar.Owner.Lives <= 0)
                {
                    ball.Owner.addToScore(Player.KNOCK_PLAYER_OUT);
                   ball.Owner.playersKOed++;
                    screen.killPlayer(bar.Owner,ball.Owner);
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds the fixed speed-up and clamps the result at max speed. A ball already at the cap
        /// stays at the cap.
        /// </summary>
        float speedUp(float speed)
        {
            float ret = speed + Ball.BALL_SPEED_UP;
            return ret >= Ball.MAX_BALL_SPEED ? Ball.MAX_BALL_SPEED : ret;
        }

        /// <summary>
        /// Rotates the velocity by a random angle between -2 and +2 degrees. The rotation keeps the
        /// speed and changes only the direction.
        /// </summary>
        void applyRandomAngle(Ball b)
        {
            float randomAngle = MathHelper.ToRadians(2.0f);
            // A new Random is created on every call and seeded from the clock.
            Random r = new Random();
            float angle = MathHelper.Lerp(- randomAngle, randomAngle, (float)r.NextDouble());
            Vector2 newVelocity = new Vector2(0.0f);
            Vector2 velocity = b.PhysicalInfo.Velocity;
            newVelocity.X = velocity.X * (float)Math.Cos(angle) - velocity.Y * (float)Math.Sin(angle);
            newVelocity.Y = velocity.X * (float)Math.Sin(angle) + velocity.Y * (float)Math.Cos(angle);
            b.PhysicalInfo.Velocity = newVelocity;
        }
    }
}
