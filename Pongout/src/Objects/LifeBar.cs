/*
 * Draws and moves one player's life bar: a bar sprite between two cannon textures. It sits just
 * outside that player's paddle (left of it for player one, right for two, above for three, below
 * for four) and slides along its own axis. LifeState drives update: Active keeps it collideable;
 * Dying halts it and slides it off its screen edge, after which it is queued for removal if the
 * owner has no lives, or else grown one LifeLength step and switched to Spawning; Spawning slides
 * it back to the paddle and makes it Active again. calculatePositions turns position into the
 * cannon and bar draw positions.
 */
using System;
using System.Linq;
using PongoutData;
using SpriteSheetRuntime;
using Pongout.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Pongout.World;

namespace Pongout.Objects
{
    class LifeBar : AnimatedObject
    {
        /// <summary>
        /// Slide speed for moveOffScreen and moveOnScreen: it is divided by 1000 and multiplied by
        /// elapsed milliseconds, so it is in units per second; a 16 ms frame moves 10 / 1000 * 16 =
        /// 0.16.
        /// </summary>
        public const float MOVE_OFF_SPEED = 10f;
        /// <summary>
        /// Blink interval, compared with timeSinceVisToggle while Dying or Spawning.
        /// </summary>
        public const float TIME_BETWEEN_VIS_TOGGLES = 200; //miliseconds
        private LifeLength myLength;
        private LifeState myState;
        /// <summary>
        /// Both bar sizes start as the barStart frame's size; the one along the bar's axis is then
        /// replaced by the LifeLength value, and the other keeps the frame size.
        /// </summary>
        private float barWidth = 0;
        private float barHeight = 0;
        private Texture2D cannon1;
        private Texture2D cannon2;
        /// <summary>
        /// Set from the barStart frame: horizontal unless that frame is taller than it is wide. It
        /// picks which axis takes the LifeLength, which axis moveBy keeps and which way the initial
        /// velocity points.
        /// </summary>
        private bool isHoriz;
        private Player owner;
        /// <summary>
        /// c1Pos, c2Pos and barPos are world draw positions derived from position by
        /// calculatePositions; barPos also anchors the AABB.
        /// </summary>
        private Vector2 c1Pos = Vector2.Zero;
        private Vector2 c2Pos = Vector2.Zero;
        private Vector2 barPos = Vector2.Zero;
        /// <summary>
        /// Accumulates elapsed time and is reset to 0 on each blink toggle.
        /// </summary>
        private float timeSinceVisToggle = 0; //miliseconds

        public LifeLength Length
        {
            get { return myLength; }
        }

        public LifeState State
        {
            get { return myState; }
            set { myState = value; }
        }

        public bool IsHorizontal
        {
            get { return isHoriz; }
        }

        public Player Owner
        {
            get { return owner; }
        }


        public LifeBar(Texture2D cannon1, Texture2D cannon2, String barStart, String barEnd, Player owner)
            : base(Vector2.Zero,99,75, barStart,barEnd, SPRITE_SHEET_TYPE.LifeBar)
        {
            myLength = LifeLength.Short;
            this.owner = owner;
            this.cannon1 = cannon1;
            this.cannon2 = cannon2;

            // The barStart frame's size decides the orientation before the length is applied.
            SpriteSheet sheet = spriteSheetList[(int)sSType];
            barWidth = sheet.SourceRectangle(barStart).Width;
            barHeight = sheet.SourceRectangle(barStart).Height;
            isHoriz = true;
            if (barHeight > barWidth)
                isHoriz = false;

            // Along the bar's axis the object spans both cannons plus the bar; across it,
            // whichever of cannon1 and the bar is larger. For example, a horizontal bar with
            // 16-wide cannons and a length of 100 gets Width = 16 + 16 + 100 = 132.
            if (isHoriz)
            {
                barWidth = (int)myLength;
                this.Width = cannon2.Width + cannon1.Width + barWidth;
                this.Height = Math.Max(cannon1.Height, barHeight);
            }
            else
            {
                barHeight = (int)myLength;
                this.Width = Math.Max(cannon1.Width, barWidth);
                this.Height = cannon2.Height + cannon1.Height + barHeight;
            }
            // positionTheBar centres using this.Width or this.Height, so the sizes above must be
            // set first; calculatePositions then needs the new position.
            positionTheBar();
            PhysicalInfo.Collideable = true;
            PhysicalInfo.WorldEffected = false;
            PhysicalInfo.Still = false;
            // The speed points along the bar's axis only, the same axis moveBy allows.
            PhysicalInfo.Velocity = isHoriz ? new Vector2(150, 0) : new Vector2(0, 150); //default 150
            calculatePositions();
            // The collision box covers only the bar, at barPos, not the cannons.
            poly = new AABB(barWidth, barHeight, barPos);
        }


        public override void update(GameTime time)
        {
            base.update(time);
            // Time accumulates in every state but is only reset by a toggle while Dying or
            // Spawning.
            timeSinceVisToggle += (float)time.ElapsedGameTime.Milliseconds;  //miliseconds
            if (myState == LifeState.Dying)
            {
                //this should make the colors change rapidly while dying.
                if (timeSinceVisToggle > TIME_BETWEEN_VIS_TOGGLES)
                {
                    timeSinceVisToggle = 0;
                    visible = !visible;
                }
                // While dying the bar cannot collide and has no velocity of its own, so only
                // moveOffScreen moves it.
                PhysicalInfo.Collideable = false;
                PhysicalInfo.Velocity = Vector2.Zero;
                moveOffScreen(time);
                visible = false;
            }
            else if (myState == LifeState.Spawning)
            {
                //this should make the colors change rapidly while spawning.
                if (timeSinceVisToggle > TIME_BETWEEN_VIS_TOGGLES)
                {
                    timeSinceVisToggle = 0;
                    visible = !visible;
                }
                // Spawning likewise disables collision and stops the bar, leaving moveOnScreen to
                // slide it in.
                PhysicalInfo.Collideable = false;
                PhysicalInfo.Velocity *= 0;
                moveOnScreen(time);
                visible = false;
            }
            else if (myState == LifeState.Active)
            {
                // Active restores visibility and collision each frame; the velocity is not set
                // here but when moveOnScreen finishes.
                visible = true;
                PhysicalInfo.Collideable = true;
            }
        }

        /// <summary>
        /// Drops the off-axis component so the bar only slides along its track; for example, a
        /// horizontal bar given (3, 2) moves by (3, 0). It then refreshes the draw positions from
        /// the new position.
        /// </summary>
        public override void moveBy(Vector2 val)
        {
            if (isHoriz)
                val.Y = 0; //no moving in the wrong direction
            else
                val.X = 0;

            base.moveBy(val);
            calculatePositions();
        }

        /// <summary>
        /// Unlike moveBy, this does not clamp to one axis; it only refreshes the draw positions.
        /// </summary>
        public override void moveTo(Vector2 val)
        {
            base.moveTo(val);

            calculatePositions();
        }

        /// <summary>
        /// The bar is drawn only when visible, but both cannons are drawn on every call, untinted.
        /// </summary>
        public override void draw(SpriteBatch sBatch, Camera cam)
        {
            if (visible)
            {
                SpriteSheet sheet = spriteSheetList[(int)sSType];
                Rectangle sourceRect = sheet.SourceRectangle(currentFrame);
                // Starts from Bounds, but every field is overwritten: the rectangle sits at barPos
                // moved into screen space (minus the camera's world position, plus its screen
                // position) and is sized barWidth by barHeight.
                Rectangle destRect = this.Bounds;
                destRect.X = (int)(barPos.X - cam.WorldPosition.X + cam.ScreenPosition.X);
                destRect.Y = (int)(barPos.Y - cam.WorldPosition.Y + cam.ScreenPosition.Y);
                destRect.Width = (int)barWidth;
                destRect.Height = (int)barHeight;

                //Drawing the bar
                sBatch.Draw(sheet.Texture, destRect, sourceRect, Tint);
            }
            //drawing the cannons
            sBatch.Draw(cannon1, c1Pos -
                cam.WorldPosition + cam.ScreenPosition, Color.White);
            sBatch.Draw(cannon2, c2Pos - cam.WorldPosition +
                cam.ScreenPosition, Color.White);
        }


        /*
         *   Calculation code
         */
        private void positionTheBar()
        {
            // Puts position just outside the paddle on the player's side, offset by cannon1's
            // width for player one or its height for player three. The other axis is centred on
            // 288 using the current size. Any other PlayerIndex leaves position unchanged.
            switch (owner.myPlayer)
            {
                case PlayerIndex.One:
                    position.X = owner.Paddle.Bounds.Left - cannon1.Width;
                    position.Y = 288 - this.Height / 2;
                    break;
                case PlayerIndex.Two:
                    position.X = owner.Paddle.Bounds.Right;
                    position.Y = 288 - this.Height / 2;
                    break;
                case PlayerIndex.Three:
                    position.X = 288 - this.Width / 2;
                    position.Y = owner.Paddle.Bounds.Top - cannon1.Height;
                    break;
                case PlayerIndex.Four:
                    position.X = 288 - this.Width / 2;
                    position.Y = owner.Paddle.Bounds.Bottom;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Derives the draw positions from position: cannon1 sits at position, the bar starts 2
        /// units before the end of cannon1, and cannon2 follows cannon1 plus the bar, minus 4 so
        /// the pieces overlap. For example, a vertical bar with position.Y 100, cannon1.Height 20
        /// and barHeight 150 gets barPos.Y = 118 and c2Pos.Y = 266. The bar's cross-axis offset
        /// differs per player.
        /// </summary>
        private void calculatePositions()
        {
            switch (owner.myPlayer)
            {
                case PlayerIndex.One:
                    //The bars should always be vertical for player 1
                    c1Pos = position;
                    c2Pos = position;
                    c2Pos.Y += (cannon1.Height + barHeight) - 4; //The -4 makes the cannons not line up perfectly  //default -4
                    barPos = position;
                    barPos.Y += cannon1.Height - 2; //keeping the bar from covering the end of the cannon1 hole  //default -2
                    barPos.X += cannon1.Width - 4 - (barWidth / 2); //making the connection be in the middle  //default -4
                    break;
                case PlayerIndex.Two:
                    //The bars should always be vertical for player 2
                    c1Pos = position;
                    c2Pos = position;
                    c2Pos.Y += (cannon1.Height + barHeight) - 4; //The -4 makes the cannons not line up perfectly  //default -4
                    barPos = position;
                    barPos.Y += cannon1.Height  - 2; //keeping the bar from covering the end of the cannon1 hole  //default -2
                    barPos.X += -5; //moving it a second closer	//-5
                    break;
                case PlayerIndex.Three:
                    //The bars should always be horizontal for player 3
                    c1Pos = position;
                    c2Pos = position;
                    c2Pos.X += (cannon1.Width + barWidth) - 4; //The -4 makes the cannons not line up perfectly  //default -4
                    barPos = position;
                    barPos.X += cannon1.Width  - 2; //keeping the bar from covering the end of the cannon1 hole  //default-2
                    barPos.Y += cannon1.Height - 4 - (barHeight / 2); //making the connection be in the middle  //default -4
                    break;
                case PlayerIndex.Four:
                    //The bars should always be horizontal for player 4
                    c1Pos = position;
                    c2Pos = position;
                    c2Pos.X += (cannon1.Width + barWidth) - 4; //The -4 makes the cannons not line up perfectly  //default -4
                    barPos = position;
                    barPos.X += cannon1.Width - 2; //keeping the bar from covering the end of the cannon1 hole  //default -2
                    barPos.Y += -5; //moving them a little closer  //default -5
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Each frame moves the bar outward at MOVE_OFF_SPEED per second: left for player one,
        /// right for two, up for three, down for four. The limit on the low side is 5 units plus
        /// the object's size below 0; on the high side it is 581.
        /// </summary>
        private void moveOffScreen(GameTime time)
        {
            Vector2 dir = Vector2.Zero;
            float finalPos = 287; //losely the middle of the screen
            switch (owner.myPlayer)
            {
                case PlayerIndex.One:
                    dir = new Vector2(-1, 0);
                    finalPos = -5 - this.Width;
                    position += dir * (MOVE_OFF_SPEED / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                    if (X < finalPos)
                    {
                        // Lives is checked only once the bar is past the limit. With none left,
                        // the bar is added to the world's RemoveList; otherwise it grows and
                        // starts Spawning from that off-screen spot.
                        if (owner.Lives <= 0)
                            Pongout.Instance.GameWorld.RemoveList.Add(this);
                        else
                        {
                            increaseSize();
                            myState = LifeState.Spawning;
                        }
                    }
                    break;
                case PlayerIndex.Two:
                    dir = new Vector2(1, 0);
                    // Players two and four use the fixed edge 581 rather than an edge offset by
                    // the object's size.
                    finalPos = 581;
                    position += dir * (MOVE_OFF_SPEED / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                    if (X > finalPos)
                    {
                        if (owner.Lives <= 0)
                            Pongout.Instance.GameWorld.RemoveList.Add(this);
                        else
                        {
                            increaseSize();
                            myState = LifeState.Spawning;
                        }
                    }
                    break;
                case PlayerIndex.Three:
                    dir = new Vector2(0, -1);
                    finalPos = -5 - this.Height;
                    position += dir * (MOVE_OFF_SPEED / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                    if (Y < finalPos)
                    {
                        if (owner.Lives <= 0)
                            Pongout.Instance.GameWorld.RemoveList.Add(this);
                        else
                        {
                            increaseSize();
                            myState = LifeState.Spawning;
                        }
                    }
                    break;
                case PlayerIndex.Four:
                    dir = new Vector2(0, 1);
                    finalPos = 581;
                    position += dir * (MOVE_OFF_SPEED / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                    if (Y > finalPos)
                    {
                        if (owner.Lives <= 0)
                            Pongout.Instance.GameWorld.RemoveList.Add(this);
                        else
                        {
                            increaseSize();
                            myState = LifeState.Spawning;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors moveOffScreen. Each frame it pins the cross-axis coordinate to the centred value
        /// for the current size and steps toward the paddle-side target given by positionTheBar's
        /// formula. On reaching or passing the target, it snaps exactly onto it and becomes Active.
        /// </summary>
        private void moveOnScreen(GameTime time)
        {
            Vector2 dir = Vector2.Zero;
            float finalPos = -100;
            switch (owner.myPlayer)
            {
                case PlayerIndex.One:
                    //Ensuring I have the right Y value
                    Y = 288 - this.Height / 2;
                    dir = new Vector2(1, 0);
                    finalPos = owner.Paddle.Bounds.Left - cannon1.Width;
                    position += dir * (MOVE_OFF_SPEED / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                    if (X >= finalPos)
                    {
                        // Snapping removes any overshoot. Arrival restores speed 150 along the
                        // track, turns collision back on and rebuilds the AABB from barPos.
                        X = finalPos;
                        PhysicalInfo.Velocity = new Vector2(0, 150); //default 150
                        myState = LifeState.Active;
                        PhysicalInfo.Collideable = true;
                        poly = new AABB(barWidth, barHeight, barPos);
                    }
                    break;
                case PlayerIndex.Two:
                    //Ensuring I have the correct Y value
                    Y = 288 - this.Height / 2;
                    dir = new Vector2(-1, 0);
                    finalPos = owner.Paddle.Bounds.Right;
                    position += dir * (MOVE_OFF_SPEED / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                    if (X <= finalPos)
                    {
                        X = finalPos;
                        PhysicalInfo.Velocity = new Vector2(0, 150); //default 150
                        myState = LifeState.Active;
                        PhysicalInfo.Collideable = true;
                        poly = new AABB(barWidth, barHeight, barPos);
                    }
                    break;
                case PlayerIndex.Three:
                    //Ensuring I have the correct X value
                    X = 288 - this.Width / 2;
                    dir = new Vector2(0, 1);
                    finalPos = owner.Paddle.Bounds.Top - cannon1.Height;
                    position += dir * (MOVE_OFF_SPEED / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                    if (Y >= finalPos)
                    {
                        Y = finalPos;
                        // Players one and two get vertical velocity, three and four horizontal,
                        // matching each bar's orientation.
                        PhysicalInfo.Velocity = new Vector2(150, 0); //default 150
                        myState = LifeState.Active;
                        PhysicalInfo.Collideable = true;
                        poly = new AABB(barWidth, barHeight, barPos);
                    }
                    break;
                case PlayerIndex.Four:
                    //Ensuring I have the correct X value
                    X = 288 - this.Width / 2;
                    dir = new Vector2(0, -1);
                    finalPos = owner.Paddle.Bounds.Bottom;
                    position += dir * (MOVE_OFF_SPEED / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                    if (Y <= finalPos)
                    {
                        Y = finalPos;
                        PhysicalInfo.Velocity = new Vector2(150, 0); //default 150
                        myState = LifeState.Active;
                        PhysicalInfo.Collideable = true;
                        poly = new AABB(barWidth, barHeight, barPos);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Steps the length from Short to Middle to Long, and Long stays Long. It then recomputes
        /// the sizes as the constructor does, along with the draw positions and the AABB; the
        /// cross-axis centring is redone by moveOnScreen, not by positionTheBar.
        /// </summary>
        private void increaseSize()
        {
            //Need to increment the length
            if (myLength == LifeLength.Short)
                myLength = LifeLength.Middle;
            else if (myLength == LifeLength.Middle)
                myLength = LifeLength.Long;

            //Make sure the important values are correct
            if (isHoriz)
            {
                barWidth = (int)myLength;
                this.Width = cannon2.Width + cannon1.Width + barWidth;
                this.Height = Math.Max(cannon1.Height, barHeight);
            }
            else
            {
                barHeight = (int)myLength;
                this.Width = Math.Max(cannon1.Width, barWidth);
                this.Height = cannon2.Height + cannon1.Height + barHeight;
            }

            //Setup the bar positions for drawing and crap
            calculatePositions();
            poly = new AABB(barWidth, barHeight, barPos);
        }
    }
}
