using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Pongout.World;
using Microsoft.Xna.Framework.Graphics;
using Pongout.Physics;
using Pongout.Networking;
using Pongout.Objects;
using SpriteSheetRuntime;
using PongoutData;

namespace Pongout.PaddlePowers
{
    /// <summary>
    /// A power-up that sits in a brick, falls toward a player once released, and when caught shows
    /// a flashing icon beside that player's paddle while its effect runs.
    /// </summary>
    public abstract class PaddlePower : BaseObject
    {
        public static SpriteSheetRuntime.SpriteSheet IconSheet
        {
            get { return PaddlePower.iconSheet; }
            set { iconSheet = value; }
        }
        /// <summary>
        /// Falling speed, multiplied with a unit direction in fallTowards.
        /// </summary>
        public static float PADDLE_POWER_SPEED = 100.0f;
        //Variables for icon rotation
        public static float PP_ROT_MAX = 0.25f;
        public static float PP_ROT_MIN = -0.25f;
        public static float PP_ROT_SPEED = 0.02f;
        //Variables for icon flashing
        public static float PP_FLASH_SPEED = 0.04f;
        //Other variables
        protected static SpriteSheetRuntime.SpriteSheet iconSheet = null;
        protected int activeImage;
        protected int nextUpImage;
        protected int fallingIcon;
        protected PADDLE_POWER_STATE myState;
        protected PADDLE_POWER_TYPE myType;
        protected GameWorld myWorld;
        protected float rotation;
        private bool rotatingUp = false;
        protected float alpha;
        protected bool fadingIn = false;
        /// <summary>
        /// Number of fade-out cycles still to flash once the effect has ended before the power-up
        /// is removed.
        /// </summary>
        protected int fadeCount = 3;
        protected Player usedOn;
        private float aliveTime = 0.0f;
        #region Property Accessors
        public int ActiveGUIImage
        {
            get { return activeImage; }
        }
        public int NextUpGUIImage
        {
            get { return nextUpImage; }
        }
        public int FallingIcon
        {
            get { return fallingIcon; }
        }
        public PADDLE_POWER_STATE State
        {
            get { return myState; }
            set { myState = value; }
        }
        public PADDLE_POWER_TYPE Type
        {
            get { return myType; }
        }
        public GameWorld World
        {
            get { return this.myWorld; }
        }
        #endregion
        /// <summary>
        /// setImages needs iconSheet to be set before construction, or the image indexes stay 0.
        /// </summary>
        public PaddlePower(PADDLE_POWER_TYPE type, PADDLE_POWER_STATE state, GameWorld world) : base()
        {
            this.aliveTime = 0.0f;
            this.myWorld = world;
            this.myState = state;
            this.myType = type;
            setImages();
            // A high draw order so the icon is drawn over most other objects.
            this.DrawOrder = 101;
            this.rotation = 0;
            this.rotatingUp = false;
            this.alpha = 1.0f;
            this.fadingIn = false;
            this.fadeCount = 3;
        }
        //JUST IN CASE, YOU DON'T WANT ONE ON WILD AT START
        public PaddlePower(PADDLE_POWER_TYPE type, GameWorld  world) : this(type, PADDLE_POWER_STATE.Brick, world)
        {
            
        }
        #region General Methods
        //Dispose of paddle power, killing instance variables and binding
        public override void Dispose()
        {
            //Nullify Everything
            this.usedOn = null;
            this.myWorld = null;
        }
        //Update loop
        public override void update(GameTime time)
        {
            switch (this.myState)
            {
                case PADDLE_POWER_STATE.Active:
                    this.updateActive(time);
                    break;
                case (PADDLE_POWER_STATE.Falling):
                    this.updateFalling(time);
                    break;
            }

        }
        //Draw powerup
        public override void draw(SpriteBatch sBatch)
        {
            switch (this.myState)
            {
                case PADDLE_POWER_STATE.Active:
                    break;
                case (PADDLE_POWER_STATE.Falling):
                    break;
                case (PADDLE_POWER_STATE.Brick):
                    break;
                case (PADDLE_POWER_STATE.Stored):
                    break;
            }
        }
        //Draw powerup with camera
        public override void draw(SpriteBatch sBatch, Camera cam)
        {
            switch (this.myState)
            {
                case PADDLE_POWER_STATE.Active:
                    this.drawActive(sBatch, cam);
                    break;
                case (PADDLE_POWER_STATE.Falling):
                    this.drawFalling(sBatch, cam);
                    break;
            }
        }
        //Assign image sheet coordinates to the powerup
        private void setImages()
        {
            // Without a loaded sheet the indexes keep their default of 0.
            if (iconSheet == null)
                return;

            switch (this.myType)
            {
                case (PADDLE_POWER_TYPE.Reversal):
                    this.activeImage = PaddlePower.iconSheet.GetIndex("ReversalGUI");
                    this.nextUpImage = PaddlePower.iconSheet.GetIndex("ReversalBWGUI");
                    this.fallingIcon = PaddlePower.iconSheet.GetIndex("Reversal");
                    break;
                case (PADDLE_POWER_TYPE.SlowMo):
                    this.activeImage = PaddlePower.iconSheet.GetIndex("SlowMoGUI");
                    this.nextUpImage = PaddlePower.iconSheet.GetIndex("SlowMoBWGUI");
                    this.fallingIcon = PaddlePower.iconSheet.GetIndex("SlowMo");
                    break;
                case (PADDLE_POWER_TYPE.SmokeScreen):
                    this.activeImage = PaddlePower.iconSheet.GetIndex("SmokeScreenGUI");
                    this.nextUpImage = PaddlePower.iconSheet.GetIndex("SmokeScreenBWGUI");
                    this.fallingIcon = PaddlePower.iconSheet.GetIndex("SmokeScreen");
                    break;
                case (PADDLE_POWER_TYPE.BallSteal):
                    this.activeImage = PaddlePower.iconSheet.GetIndex("BallStealGUI");
                    this.nextUpImage = PaddlePower.iconSheet.GetIndex("BallStealBWGUI");
                    this.fallingIcon = PaddlePower.iconSheet.GetIndex("BallSteal");
                    break;
            }
        }
        //Activate on a paddle player
        public void activateOn(Player on, Player from)
        {
            Vector2 dropPos = new Vector2(0);
            Rectangle sourceRect = iconSheet.SourceRectangle(this.FallingIcon);
            //Get the intial position
            if (on.myPlayer == PlayerIndex.One)
            {
                //Right Paddle
                dropPos.Y = this.myWorld.Height / 2f - sourceRect.Height / 2f;
                dropPos.X = on.Paddle.Position.X + on.Paddle.Width + 7;
            }
            else if (on.myPlayer == PlayerIndex.Two)
            {
                //Left Paddle
                dropPos.Y = this.myWorld.Height / 2f - sourceRect.Height / 2f;
                dropPos.X = on.Paddle.Position.X - sourceRect.Width - 7;
            }
            else if (on.myPlayer == PlayerIndex.Three)
            {
                //Top Paddle
                dropPos.X = this.myWorld.Width / 2f - sourceRect.Width / 2f;
                dropPos.Y = on.Paddle.Position.Y + on.Paddle.Height + 7;
            }
            else if (on.myPlayer == PlayerIndex.Four)
            {
                //Bottom Paddle
                dropPos.X = this.myWorld.Width / 2f - sourceRect.Width / 2f;
                dropPos.Y = on.Paddle.Position.Y - sourceRect.Height - 7;
            }
            //Set position and type
            this.usedOn = on;
            this.usedOn.PaddlePowerOnMe = true;
            this.Position = dropPos;
            //Clear polygon, we dont need one here
            this.poly = null;
            //Do setup for GUI position
            this.PhysicalInfo.Velocity = Vector2.Zero;
            this.PhysicalInfo.Acceleration = Vector2.Zero;
            this.PhysicalInfo.Still = true;
            this.PhysicalInfo.Collideable = false;
            //Handle lists of paddle power
            this.myWorld.addObject(this);
            this.myState = PADDLE_POWER_STATE.Active;
            this.doEffect(on, from);
        }

        //Just add ourselve to the world
        public void fallTowards(Player p, Vector2 startingPos)
        {
            //First set position
            this.Position = startingPos;
            //Now compute velocity
            Vector2 velo = new Vector2(0);
            switch (p.myPlayer)
            {
                case(PlayerIndex.One):
                    velo.X = -1;
                    break;
                case(PlayerIndex.Two):
                    velo.X = 1;
                    break;
                case(PlayerIndex.Three):
                    velo.Y = -1;
                    break;
                case(PlayerIndex.Four):
                    velo.Y = 1;
                    break;

            }
            //Compute polygon
            Rectangle curSource = iconSheet.SourceRectangle(this.FallingIcon);
            // The collision box matches the falling icon's size in the sheet.
            this.poly = new AABB(curSource.Width, curSource.Height, this.Position);
            //Set velocity
            this.PhysicalInfo.Velocity = velo * PaddlePower.PADDLE_POWER_SPEED;
            //Add us to the correct list
            this.myState = PADDLE_POWER_STATE.Falling;
            this.myWorld.addObject(this);
        }
        #endregion
        #region Update Methods
        //Will actually have the specific power up effect
        public abstract void doEffect(Player on, Player from);
        //Call this function to see if the effect is still active
        protected abstract bool ActiveCheck();
        //Call this, and you will get the time left on this effect
        protected abstract float ActiveTimeLeft();

        //Update loop when active, will most likely call doEffect in here, depending on how long effect lasts
        protected virtual void updateActive(GameTime time)
        {
            //Check to end the effect if it's um...timed
            //We also check to see if we need to remove the powerup from the world
            this.aliveTime += time.ElapsedGameTime.Milliseconds;
            if (!this.ActiveCheck())
            {
                // fadeCount drops by one at each full fade-out, so with 3 the icon flashes three
                // more times before removal.
                if (this.fadeCount <= 0)
                {
                    // The flag is cleared before Dispose, which nulls usedOn.
                    this.usedOn.PaddlePowerOnMe = false;
                    //Remove from world
                    this.myWorld.RemoveList.Add(this);
                    //Set inactive state
                    this.myState = PADDLE_POWER_STATE.None;
                    //Dispose of the powerup
                    this.Dispose();
                }
            }

            //update it's alpha
            if (this.fadingIn)
            {
                // Alpha overshoots past 1 or below 0 by up to one step before the direction flips.
                this.alpha += PaddlePower.PP_FLASH_SPEED;
                //If we are done fading in
                if (this.alpha >= 1.0f)
                {
                    this.fadingIn = false;
                }
            }
            else
            {
                this.alpha -= PaddlePower.PP_FLASH_SPEED;
                //We are done fading out
                if (this.alpha <= 0.0f)
                {
                    this.fadingIn = true;
                    fadeCount--;
                }
            }
        }

        //Update loop when falling, just make it spin and check for out of world
        protected virtual void updateFalling(GameTime time)
        {
            //We need to check if we are in the world, if not GTFO
            if (!World.isInWorld(this))
            {
                World.RemoveList.Add(this);
                this.Dispose();
            }

            //We need to update it's icon
            if (this.rotatingUp)
            {
                this.rotation += PaddlePower.PP_ROT_SPEED;
                //If we go to far, roatate down
                if (this.rotation >= PaddlePower.PP_ROT_MAX)
                {
                    this.rotatingUp = false;
                }
            }
            else
            {
                this.rotation -= PaddlePower.PP_ROT_SPEED;
                //If we are to far down, roatet back up
                if (this.rotation <= PaddlePower.PP_ROT_MIN)
                {
                    this.rotatingUp = true;
                }
            }
            
        }

        protected virtual void drawActive(SpriteBatch sBatch, Camera cam)
        {
            Rectangle sourceRect = iconSheet.SourceRectangle(this.FallingIcon);
            // Once flashing is done the alpha is taken from total alive time instead: at 5500 ms
            // it is 0.5 and from 11000 ms on it is 0 or less.
            if (this.fadeCount <= 0)
                this.alpha = (1.0f - this.aliveTime / 11000.0f);
            
            //Draw it
            Rectangle posRect = sourceRect;
            // World to screen: subtract the camera's world position, add its screen offset.
            posRect.X = (int)(this.X - cam.WorldPosition.X + cam.ScreenPosition.X);
            posRect.Y = (int)(this.Y - cam.WorldPosition.Y + cam.ScreenPosition.Y);
            //Finally, draw it
            sBatch.Draw(iconSheet.Texture, posRect, sourceRect, new Color(Color.White, this.alpha),
                0, new Vector2(0), SpriteEffects.None, 0);
        }

        protected virtual void drawFalling(SpriteBatch sBatch, Camera cam)
        {
            Rectangle sourceRect = iconSheet.SourceRectangle(this.FallingIcon);
            //Draw
            Rectangle posRect = sourceRect;
            posRect.X = (int)(this.X - cam.WorldPosition.X + cam.ScreenPosition.X);
            posRect.Y = (int)(this.Y - cam.WorldPosition.Y + cam.ScreenPosition.Y);


            //Rotate it
            sBatch.Draw(iconSheet.Texture, posRect, sourceRect, Color.White, this.rotation, 
                new Vector2(0), SpriteEffects.None, 0);
        }

        #endregion
    }
}
