/*
 * Plays frame animations for game objects by drawing cells out of a small set of sprite sheets
 * that every instance shares. The sheets are loaded once into a static list the first time any
 * instance is built. The sheet-type field then picks one sheet by its position in that list. Each
 * constructor sizes the object from its first frame and sets an inclusive frame range. The update
 * method adds up elapsed time and steps the current frame forward or backward through that range,
 * wrapping at either end. The draw overloads then copy that frame's source rectangle to the
 * screen, with or without a camera offset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SpriteSheetRuntime;
using Pongout.World;
using Pongout.Physics;
using Pongout.Networking;
using PongoutData;

namespace Pongout.Objects
{
    public class AnimatedObject : BaseObject
    {
        #region Statics

        /// <summary>
        /// Shared by every instance and filled once by LoadSpriteSheets, so each object reads the
        /// same loaded sheets. The order of the Add calls decides which sheet each sheet-type value
        /// picks.
        /// </summary>
        protected static List<SpriteSheetRuntime.SpriteSheet> spriteSheetList;

        #endregion
        #region Objects Index in Sprite List

        /// <summary>
        /// Cast to int and used as an index into spriteSheetList. Constructors without a type
        /// argument leave it at its default of 0, which selects the first sheet added (the
        /// obstacles sheet).
        /// </summary>
        protected SPRITE_SHEET_TYPE sSType;

        #endregion
        #region Content Variables

        protected ContentManager content;              // Common ContentManager
        protected Color tint;                           // Color Object for TINTING Objects!!!!
        protected bool visible;
        /// <summary>
        /// Milliseconds each frame stays on screen. timeSinceFlip collects elapsed milliseconds
        /// toward this value.
        /// </summary>
        protected float frameDuration;
        protected float timeSinceFlip;
        /// <summary>
        /// startFrame and endFrame are inclusive sheet indices that bound the animation cycle.
        /// </summary>
        protected int startFrame;
        protected int endFrame;
        protected int currentFrame;
        protected bool reverse;

        #endregion
        #region AnimatedObject Methods

        #region Property Accessors

        public Color Tint
        {
            get { return tint; }
            set { tint = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public float FrameDurration
        {
            get { return frameDuration; }
            set { frameDuration = value; }
        }

        public int StartFrame
        {
            get { return startFrame; }
            set { startFrame = value; }
        }

        public int EndFrame
        {
            get { return endFrame; }
            set { endFrame = value; }
        }

        public int CurrentFrame
        {
            get { return currentFrame; }
            set { currentFrame = value; }
        }

        public bool Reverse
        {
            get { return reverse; }
            set { reverse = value; }
        }
        
        #endregion
        #region Default Constructor
        // Delete with great caution...anything requiring animation will use this..
        public AnimatedObject()
        {
            LoadSpriteSheets();
            tint = Color.White;
            this.frameDuration = 100;
            visible = true;
            // With start and end both -1, update keeps currentFrame at -1: each flip increments it
            // to 0, which is past endFrame, so it wraps back to -1. Width and Height are not set
            // from the sheet here.
            this.startFrame = -1;
            this.endFrame = -1;
            this.currentFrame = startFrame;
            this.reverse = false;
        }

        public AnimatedObject(Vector2 pos, int drawOrder, int frameDur, int start, int end)
            : base(pos, drawOrder, 0, 0)
        {
            LoadSpriteSheets();
            // The object's size comes from the start frame alone. Later frames with other sizes
            // are stretched into the same Bounds when drawn.
            Rectangle curRect = spriteSheetList[(int)sSType].SourceRectangle(start);
            this.Width = curRect.Width;
            this.Height = curRect.Height;
            this.startFrame = start;
            this.endFrame = end;
            this.currentFrame = startFrame;
            tint = Color.White;
            this.frameDuration = frameDur;
            visible = true;
            this.reverse = false;
        }

        public AnimatedObject(Vector2 pos, int drawOrder, int frameDur, string start, string end) : base(pos, drawOrder,0f, 0f)
        {
            LoadSpriteSheets();
            Rectangle curRect = spriteSheetList[(int)sSType].SourceRectangle(start);
            this.Width = curRect.Width;
            this.Height = curRect.Height;
            
            // The frame names are turned into sheet indices here, so later code works only with
            // integer frames.
            this.startFrame = spriteSheetList[(int)sSType].GetIndex(start);
            this.endFrame = spriteSheetList[(int)sSType].GetIndex(end);
            this.currentFrame = startFrame;
            tint = Color.White;
            this.frameDuration = frameDur;
            visible = true;
            this.reverse = false;
        }
        public AnimatedObject(Vector2 pos, int drawOrder, int frameDur, string start, string end,
            SPRITE_SHEET_TYPE ssType) : base(pos, drawOrder,0f, 0f)
        {
            LoadSpriteSheets();
            //This is where you set the SSTYPE
            sSType = ssType;
            Rectangle curRect = spriteSheetList[(int)sSType].SourceRectangle(start);
            this.Width = curRect.Width;
            this.Height = curRect.Height;
            this.startFrame = spriteSheetList[(int)sSType].GetIndex(start);
            this.endFrame = spriteSheetList[(int)sSType].GetIndex(end);
            this.currentFrame = startFrame;
            tint = Color.White;
            this.frameDuration = frameDur;
            visible = true;
            this.reverse = false;
        }

        public AnimatedObject(Vector2 pos, int drawOrder, int frameDur, int start, int end, 
            SPRITE_SHEET_TYPE ssType) : base(pos, drawOrder, 0f, 0f)
        {
            LoadSpriteSheets();
            //This is where you set the SSTYPE
            sSType = ssType;
            Rectangle curRect = spriteSheetList[(int)sSType].SourceRectangle(start);
            this.Width = curRect.Width;
            this.Height = curRect.Height;
            this.startFrame = start;
            this.endFrame = end;
            this.currentFrame = startFrame;
            tint = Color.White;
            this.frameDuration = frameDur;
            visible = true;
            this.reverse = false;
        }
        #endregion
        #region Content Loader

        private void LoadSpriteSheets()
        {
            // Only the first instance to get here creates the ContentManager and loads the sheets.
            // Later instances skip the block, so only that first instance's content field is set.
            if(AnimatedObject.spriteSheetList == null){
                AnimatedObject.spriteSheetList = new List<SpriteSheetRuntime.SpriteSheet>();
                content = new ContentManager(Pongout.Instance.ScreenManager.Game.Services, "Content");
                // The list index of each Load call is the int value a sheet type must cast to: 0
                // obstacles, 1 bricks, 2 loading animation, 3 life bars.
                spriteSheetList.Add(this.content.Load<SpriteSheet>(@"Obstacles\obstacles"));
                spriteSheetList.Add(this.content.Load<SpriteSheet>(@"PaddlePowers\Bricks"));
                spriteSheetList.Add(this.content.Load<SpriteSheet>(@"GUI\Loading\LoadAni"));
                spriteSheetList.Add(this.content.Load<SpriteSheet>(@"LifeBar\lifeBars"));
            }
        }

        #endregion
        #region Implemented Abstracts

        #region Update Loop
        // UPDATE
        public override void update(GameTime time)
        {
            // ElapsedGameTime.Milliseconds is only the millisecond part of the TimeSpan (0 to
            // 999), not the total.
            timeSinceFlip += time.ElapsedGameTime.Milliseconds;

            // The test is strict, and the reset discards any overshoot. At 16 ms per tick and a
            // 100 ms duration, the counter reaches 112 on the seventh tick and flips; those extra
            // 12 ms are lost.
            if (timeSinceFlip > frameDuration)
            {
                timeSinceFlip = 0.0f;
                if (Reverse)
                {
                    // Going backward from startFrame wraps to endFrame. With start 2 and end 5,
                    // the frames run 5, 4, 3, 2, 5.
                    currentFrame--;
                    if (currentFrame < startFrame)
                    {
                        currentFrame = endFrame;
                    }
                }
                else
                {
                    // Going forward past endFrame wraps to startFrame. With start 2 and end 5, the
                    // frames run 2, 3, 4, 5, 2.
                    currentFrame++;
                    if (currentFrame > endFrame)
                    {
                        currentFrame = startFrame;
                    }
                }
            }
        }

        #endregion
        #region Drawing Loop
        // DRAW
        public override void draw(SpriteBatch sBatch)
        {
            //If it is visible
            if (visible)
            {

            SpriteSheetRuntime.SpriteSheet curSS = spriteSheetList[(int)sSType];
            Rectangle sourceRect = curSS.SourceRectangle(currentFrame);
            // A destination rectangle makes SpriteBatch scale the source cell to fit Bounds.
            sBatch.Draw(curSS.Texture, Bounds, sourceRect, Tint);

            }
        }

        public override void draw(SpriteBatch sBatch, Camera cam)
        {
            //If it is visible
            if (visible)
            {

                SpriteSheetRuntime.SpriteSheet curSS = spriteSheetList[(int)sSType];
                Rectangle sourceRect = curSS.SourceRectangle(currentFrame);
                Rectangle posRect = Bounds;
                // World coordinates become screen coordinates here. With X 500, camera world X 400
                // and screen X 0, the sprite is drawn at 100. Width and Height are kept from
                // Bounds.
                posRect.X = (int)(this.X - cam.WorldPosition.X + cam.ScreenPosition.X);
                posRect.Y = (int)(this.Y - cam.WorldPosition.Y + cam.ScreenPosition.Y);
                sBatch.Draw(curSS.Texture, posRect, sourceRect, Tint);

            }
        }

        #endregion
        #region Destructor

        // Dudn't use it much
        public override void Dispose()
        {
            //No content to dispose...
        }
        #endregion


        #endregion

        #endregion
    }
}
