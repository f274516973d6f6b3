/*
 * A menu entry with a ten-segment slider that holds a value from 1 to 10. When the entry is
 * selected, the Selected handler it subscribes to itself sets IsActive. While active, left and
 * right input move the value one step, no faster than once per MinTimeBetweenMoves milliseconds of
 * accumulated update time. Each move plays a sound and raises SliderMove. A cancel or select press
 * leaves the active mode. Drawing places the label over the background and the slider icon at the
 * pixel offset of the current segment.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Pongout.StateManager;
using Pongout.Sound;

namespace Pongout.Screens
{
    class SegmentSlider : MenuComponent
    {
        #region Variables
        private String text;
        private Vector2 position;
        private SpriteFont myFont;
        private Texture2D myBG;
        private Texture2D sliderOff;
        private Texture2D sliderOn;
        private int sliderSeg;
        /// <summary>
        /// Pixel offsets from position to each segment's knob, indexed by SliderValue minus 1.
        /// </summary>
        private Vector2[] segmentOffsets = new Vector2[10];
        /// <summary>
        /// Milliseconds that must pass between two slider steps.
        /// </summary>
        private float MinTimeBetweenMoves = 100;
        private float timeSinceLastMove;
        private EventHandler<PlayerIndexEventArgs> _sliderMoved;
        #endregion
        #region Acessors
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
        public int SliderValue
        {
            get { return sliderSeg; }
            // Out-of-range values are clamped, so setting 0 gives 1 and setting 12 gives 10. This
            // keeps the segmentOffsets index in 0 to 9.
            set { sliderSeg = MathHelper.Clamp(value,1,10); }
        }
        public event EventHandler<PlayerIndexEventArgs> SliderMove
        {
            add { this._sliderMoved += value; }
            remove { _sliderMoved -= value; }
        }
        #endregion
        public SegmentSlider(Vector2 pos, String txt, SpriteFont font, Texture2D bg, Texture2D onSlide, Texture2D offSlide)
        {
            position = pos;
            text = txt;
            myFont = font;
            sliderOff = offSlide;
            sliderOn = onSlide;
            myBG = bg;
            sliderSeg = 1;
            // The slider subscribes to its own Selected event, so calling OnSelect puts it into
            // the active, adjustable mode.
            this.Selected += gotSelected;
            //Setup segment offsets
            this.segmentOffsets[0] = new Vector2(25,52);
            this.segmentOffsets[1] = new Vector2(53, 52);
            this.segmentOffsets[2] = new Vector2(85, 52);
            this.segmentOffsets[3] = new Vector2(117, 52);
            this.segmentOffsets[4] = new Vector2(146, 52);
            this.segmentOffsets[5] = new Vector2(176, 52);
            this.segmentOffsets[6] = new Vector2(204, 52);
            this.segmentOffsets[7] = new Vector2(232, 52);
            this.segmentOffsets[8] = new Vector2(266, 52);
            this.segmentOffsets[9] = new Vector2(298, 52);
        }

        /// <summary>
        /// Only adds up elapsed milliseconds. The counter is reset only when the slider moves, so
        /// the first move needs 100 ms of updates after construction.
        /// </summary>
        public override void update(GameTime time)
        {
            //Update thy freakin time
            this.timeSinceLastMove += time.ElapsedGameTime.Milliseconds;

        }

        public override void draw(SpriteBatch sBatch, GameTime time)
        {
           #region Draw The Background
           sBatch.Draw(this.Background, this.Position, Color.White);
           #endregion
           #region Compute Text Position
           //This allows the text to pulse if it's selected, to get it nice and centered
           Vector2 textPos = new Vector2(Background.Width / 2, 0);
           textPos += this.position;
           // The text is centred on half the background width, with its top edge at the background
           // top. A 330-pixel background and 80-pixel text put the text's left edge at position.X
           // + 125.
           Vector2 origin = myFont.MeasureString(Text) / 2;
           origin.Y = 0;
           #endregion
           #region Draw The Text
           if (!IsEnabled)
               sBatch.DrawString(Font, Text, textPos, NotEnabledColor, 0, origin, 1.0f, SpriteEffects.None, 0);
           else
           {
               if (IsSelected || IsActive)
               {
                   double time1 = time.TotalGameTime.TotalSeconds;
                   // pulsate runs from 0 to 2, so the scale swings between 1.0 and 1.1 about once
                   // a second.
                   float pulsate = (float)Math.Sin(time1 * 6) + 1;
                   float scale1 = 1 + pulsate * 0.05f;
                   sBatch.DrawString(Font, Text, textPos, SelectedColor, 0, origin, scale1, SpriteEffects.None, 0);
               }
               else
                   sBatch.DrawString(Font, Text, textPos, NormalColor, 0, origin, 1.0f, SpriteEffects.None, 0);
            }
           #endregion
           #region Draw It's Slider Icon
           // The on or off icon is drawn at the offset for the current segment. Value 1 uses
           // segmentOffsets[0].
           if (IsActive)
               sBatch.Draw(this.sliderOn, this.position + this.segmentOffsets[(this.SliderValue - 1)], Color.White);
           else
               sBatch.Draw(this.sliderOff, this.position + this.segmentOffsets[(this.SliderValue - 1)], Color.White);
           #endregion
        }

        public override void handleInput(InputState state, PlayerIndex? controllingPlayer)
        {
            if (this.IsActive)
            {
                #region Check For Slider Motion
                // A left step needs the move delay to have elapsed and a value above 1, so 1 stays
                // the lower stop.
                if (state.IsLeftDown(controllingPlayer) && this.timeSinceLastMove >= this.MinTimeBetweenMoves
                    && this.SliderValue > 1)
                {
                    //Play sound
                    SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
                    this.SliderValue--;
                    // Resetting the timer here also stops the right check below from firing in the
                    // same call.
                    this.timeSinceLastMove = 0;
                    if (this._sliderMoved != null)
                    {
                        // Raising SliderMove reads controllingPlayer.Value, so a move needs a
                        // non-null controlling player.
                        _sliderMoved(this, new PlayerIndexEventArgs(controllingPlayer.Value));
                    }
                }
                if (state.IsRightDown(controllingPlayer) && this.timeSinceLastMove >= this.MinTimeBetweenMoves
                    && this.SliderValue < 10)
                {
                    //Play sound
                    SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
                    this.SliderValue++;
                    this.timeSinceLastMove = 0;
                    if (this._sliderMoved != null)
                    {
                        _sliderMoved(this, new PlayerIndexEventArgs(controllingPlayer.Value));
                    }
                }
                #endregion
                #region Check if you got Out
                PlayerIndex playerIndex;
                // Either a cancel or a select press ends adjustment, and the value stays where it
                // was last set.
                if (state.IsMenuCancel(controllingPlayer, out playerIndex) || state.IsMenuSelect(controllingPlayer, out playerIndex))
                {
                    this.IsActive = false;
                }
                #endregion

            }
        }

        private void gotSelected(object sender, PlayerIndexEventArgs args)
        {
            this.IsActive = true;
        }
    }
}
