/*
 * A menu entry showing a label over a background and a knob placed between two points by a value
 * from 0 to 1. Selecting it makes it active; while active, held left or right changes the value by
 * 0.01 per input call and raises SliderMove, and select or cancel makes it inactive again. Drawing
 * uses the active state to pick the knob texture and the selected or active state for a pulsing
 * label.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.StateManager;


namespace Pongout.Screens
{
    class PercentSlider : MenuComponent
    {
        #region Fields

        string text;
        Vector2 position;
        SpriteFont myFont;

        Texture2D myBG;
        Texture2D sliderOff;
        Texture2D sliderOn;

        /// <summary>
        /// Knob positions for 0 and 1; draw interpolates between them.
        /// </summary>
        Vector2 sliderMin;
        Vector2 sliderMax;
        float sliderPercent;

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the text of this menu component.
        /// </summary>
        public String Text
        {
            get { return text; }
            set { text = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public SpriteFont Font
        {
            get { return myFont; }
            set { myFont = value; }
        }

        public Texture2D Background
        {
            get { return myBG; }
            set { myBG = value; }
        }

        public Texture2D UnactiveSlider
        {
            get { return sliderOff; }
            set { sliderOff = value; }
        }

        public Texture2D ActiveSlider
        {
            get { return sliderOn; }
            set { sliderOn = value; }
        }

        /// <summary>
        /// Clamped to 0..1 on every set, so setting 1.3 stores 1 and -0.2 stores 0.
        /// </summary>
        public float Percent
        {
            get { return sliderPercent; }
            set { sliderPercent = MathHelper.Clamp(value, 0, 1); }
        }
        #endregion


        #region events

        /// <summary>
        /// Raised after each left or right step, even when the value was already at its limit.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> SliderMove;

        #endregion


        #region Initialization

        public PercentSlider(Vector2 pos, Vector2 slideStart, Vector2 slideEnd, String txt, SpriteFont font, Texture2D bg, Texture2D onSlide, Texture2D offSlide)
        {
            this.position = pos;
            this.text = txt;
            this.myFont = font;
            this.sliderOff = offSlide;
            this.sliderOn = onSlide;
            this.myBG = bg;

            this.sliderMax = slideEnd;
            this.sliderMin = slideStart;

            sliderPercent = 0;

            // Selecting the entry is what activates it; until then handleInput ignores all input.
            Selected += gotSelected;
        }

        #endregion


        #region Updates/Draws

        public override void update(GameTime time)
        {
           
        }

        /// <summary>
        /// For sprite rendering
        /// </summary>
        /// <param name="sBatch"></param>
        /// <param name="time"></param>
        public override void draw(SpriteBatch sBatch, GameTime time)
        {
            sBatch.Draw(Background, Position, Color.White);


            // The label anchor is the horizontal middle of the background's top edge;
            // paddingOffset is half the text width, used as the draw origin so the text centers on
            // that anchor.
            Vector2 origin = new Vector2(Background.Width / 2, 0);
            origin += position;

            Vector2 paddingOffset = myFont.MeasureString(Text) / 2;
            paddingOffset.Y = 0;

            if (!IsEnabled)
            {
                sBatch.DrawString(Font, Text, origin, NotEnabledColor, 0, paddingOffset, 1, SpriteEffects.None, 0);
            }
            else if (IsSelected || IsActive)
            {
                //The Selected/Active text pulses, we implement that here...
                double time2 = time.TotalGameTime.TotalSeconds;

                // Sin plus one ranges 0 to 2, so the scale swings between 1 and 1.1 about once
                // every 1.05 seconds.
                float pulsate = (float)Math.Sin(time2 * 6) + 1;

                float scale = 1 + pulsate * .05f;

                sBatch.DrawString(Font, Text, origin, SelectedColor, 0, paddingOffset, scale, SpriteEffects.None, 0);
            }
            else
            {
                sBatch.DrawString(Font, Text, origin, NormalColor, 0, paddingOffset, 1, SpriteEffects.None, 0);
            }

            //And then the slider
            if (IsActive)
            {
                // The knob's top-left goes to the point Percent of the way along: 0.25 between
                // (100, 200) and (300, 200) gives (150, 200).
                sBatch.Draw(sliderOn, Vector2.Lerp(sliderMin, sliderMax, Percent), Color.White);
            }
            else
            {
                sBatch.Draw(sliderOff, Vector2.Lerp(sliderMin, sliderMax, Percent), Color.White);
            }
        }


        /// <summary>
        /// For the input!
        /// </summary>
        /// <param name="state"></param>
        /// <param name="controllingPlayer"></param>
        public override void handleInput(InputState state, PlayerIndex? controllingPlayer)
        {
            if (IsActive)
            {
                // The step applies on every call while the direction is held, so crossing the
                // whole range takes 100 calls.
                if (state.IsLeftDown(controllingPlayer) == true)
                {
                    //Slide Slide!
                    Percent -= .01f;
                    if (Percent < 0)
                    {
                        Percent = 0;
                    }

                    //Then fire the event, if we have one, with any PlayerIndex
                    if (SliderMove != null)
                    {
                        // A null controllingPlayer is sent as PlayerIndex.One, the enum's default
                        // value.
                        SliderMove(this, new PlayerIndexEventArgs(controllingPlayer.GetValueOrDefault()));
                    }

                }
                if (state.IsRightDown(controllingPlayer) == true)
                {
                    //Only goes up to 1
                    Percent += .01f;
                    if (Percent > 1)
                    {
                        Percent = 1;
                    }

                    //Then fire the event, if we have one, with any PlayerIndex
                    if (SliderMove != null)
                    {
                        SliderMove(this, new PlayerIndexEventArgs(controllingPlayer.GetValueOrDefault()));
                    }
                }
                PlayerIndex tmpPlayerIndex;
                // Either select or cancel ends editing and keeps the current value.
                if (state.IsMenuCancel(controllingPlayer, out tmpPlayerIndex) ||
                    state.IsMenuSelect(controllingPlayer, out tmpPlayerIndex))
                {
                    IsActive = false;
                }
            }
        }

        #endregion


        #region helpers

        void gotSelected(object sender, PlayerIndexEventArgs args)
        {
            //Set yourself as the active entry
            IsActive = true;
        }

        #endregion
    }
}
