using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Pongout.StateManager;
using Pongout.ParticleSystems;
using Pongout.Sound;

namespace Pongout.Screens
{
    /// <summary>
    /// This class represents a 'panel' that can display a list of strings.
    /// The list is scollable up or down and each time a different selection is chosen 
    /// SelectionChanged event is triggered.
    /// </summary>
    class ScrollPanel : global::Pongout.Screens.MenuComponent
    {
        /*Data holders*/
        private List<string> list; /*list of strings to be put in ScrollPanel*/
        private Vector2 position; /*position of scroll panel*/
        private SpriteFont myFont; /*the font for the items in ScrollPanel*/
        private Texture2D myBG; /*background of ScrollPanel*/
        private Texture2D upArrow; /*upArrow graphic*/
        private Texture2D downArrow; /*downArrow graphic*/
        private string header; /*header text*/
        /// <summary>
        /// The number of rows that fit: background height divided by the header's measured height.
        /// With a 300 px background and a 30 px header, 10 fit.
        /// </summary>
        private int howManyFit; /*how many items can fit in background*/
        /// <summary>
        /// First visible list index. Visible rows are top to top + howManyFit - 1.
        /// </summary>
        private int top; /*top index into list*/
        private int index; /*currently highlighted item*/

        /// <summary>
        /// Milliseconds since the last scroll step or press; update adds to it and handleInput
        /// resets it.
        /// </summary>
        private int inputMSCounter; /*how long since last scroll state change*/
        /// <summary>
        /// Milliseconds between repeated steps while a direction is held.
        /// </summary>
        private int OTHER_SCROLL_PAUSE = 175; /*how long until other diretions still scroll*/
        private enum SCROLL_STATE { Up, Down, None }; /*turn fast scrolling on/off per 'state*/
        /// <summary>
        /// Last scroll state.  Used to handle 'pause' caused by start move.
        /// </summary>
        private SCROLL_STATE _LastScrollState=SCROLL_STATE.None;

        #region Propreties
        /// <summary>
        /// Gets or sets the list.
        /// </summary>
        /// <value>The list.</value>
        public List<string> List
        {
            get { return this.list; }
            set { this.list = value; }
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        public Vector2 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        public SpriteFont Font
        {
            get { return this.myFont; }
            // Font and background both feed howManyFit, so setting either recomputes it.
            set { this.myFont = value; this.calculateHoldingSize(); }
        }

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        /// <value>The background.</value>
        public Texture2D Background
        {
            get { return this.myBG; }
            set { this.myBG = value; this.calculateHoldingSize(); }
        }

        /// <summary>
        /// Gets or sets the up arrow.
        /// </summary>
        /// <value>The up arrow.</value>
        public Texture2D UpArrow
        {
            get { return this.upArrow; }
            set { this.upArrow = value; }
        }

        /// <summary>
        /// Gets or sets the down arrow.
        /// </summary>
        /// <value>The down arrow.</value>
        public Texture2D DownArrow
        {
            get { return this.downArrow; }
            set { this.downArrow = value; }
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>The header.</value>
        public string Header
        {
            get { return this.header; }
            set { this.header = value; }
        }

        /// <summary>
        /// Gets or sets the index of the selected.
        /// </summary>
        /// <value>The index of the selected.</value>
        public int SelectedIndex
        {
            get { return this.index; }
            // Setting the index also moves top so the item is on screen; the scroll methods change
            // index directly instead.
            set { this.index = value; this.adjsutScroll(); }
        }

        #endregion

        #region Init

        /// <summary>
        /// Initalizes a new instance of the <see cref="ScrollPanel"/> class.
        /// </summary>
        /// <param name="pos">The position.</param>
        /// <param name="font">The font.</param>
        /// <param name="bg">The background.</param>
        /// <param name="up">The up arrow.</param>
        /// <param name="down">The down arrow.</param>
        /// <param name="head">The header.</param>
        public ScrollPanel(Vector2 pos, SpriteFont font, Texture2D bg, Texture2D up, Texture2D down, 
            String head)
        {
            this.position = pos;
            this.myFont = font;
            this.myBG = bg;
            this.header = head;
            /*register the Event*/
            this.Selected += new EventHandler<PlayerIndexEventArgs>(gotSelected);
            // Needs myFont, myBG and header already assigned, because it measures the header
            // against the background.
            this.calculateHoldingSize();
            this.top = 0;
            // The list is created after calculateHoldingSize, which does not read it.
            list = new List<string>();
            this.upArrow = up;
            this.downArrow = down;
            this.inputMSCounter = 0;
        }

        /// <summary>
        /// This method calculates how many list elements fit on ScrollPanel
        /// </summary>
        private void calculateHoldingSize()
        {
            var headerSize = this.myFont.MeasureString(this.header);
            this.howManyFit = (int)(this.myBG.Height / headerSize.Y);
        }

        /// <summary>
        /// Handles Scrolling arrow visablity
        /// </summary>
        private void adjsutScroll()
        {
            // An index on the first page shows from the top. Otherwise top is set to the last page
            // and pulled up to index if that is higher. With Count 20, fit 5 and index 12, top goes
            // to 15 and then to 12.
            if (index < this.howManyFit)
                top = 0;
            else
            {
                top = this.list.Count - this.howManyFit;

                if (index < top)
                    top = index;
            }
        }
       
        /// <summary>
        /// Scrolls to end of list
        /// </summary>
        public void scrollToBottom() 
        {
            // Only lists at least a page long move; shorter lists keep their index and top. With
            // Count 20 and fit 5, index becomes 19 and top 15, showing 15 to 19.
            if (this.list.Count < this.howManyFit)
                return;

            this.index = this.list.Count - 1;
            this.top = this.list.Count - this.howManyFit;
        }

        /// <summary>
        /// Scrolls to top of list.
        /// </summary>
        public void scrollToTop()
        {
            this.index = 0;
            this.top = 0;
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates this instance new input state
        /// </summary>
        /// <param name="time">The time.</param>
        public override void update(GameTime time)
        {
            // Adds the frame's elapsed milliseconds; handleInput compares the total with
            // OTHER_SCROLL_PAUSE.
            this.inputMSCounter += time.ElapsedGameTime.Milliseconds;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws this instance with background and list items.
        /// </summary>
        /// <param name="sBatch">The s batch.</param>
        /// <param name="time">The time.</param>
        public override void draw(SpriteBatch sBatch, GameTime time)
        {
            sBatch.Draw(this.Background, this.Position, Color.White);

            // X is the background's midpoint. With the origin at half the text width, the header
            // is centred horizontally on the background.
            Vector2 pos = new Vector2(this.myBG.Width / 2, 0);
            pos += this.position;
            Vector2 offset = this.myFont.MeasureString(this.Header);

            offset /= 2.0f;
            // The origin Y is zeroed so rows start at pos.Y and only horizontal centring applies.
            offset.Y = 0;

            if (!IsEnabled)
                sBatch.DrawString(Font, Header, pos, NotEnabledColor, 0, offset, 1.0f, SpriteEffects.None, 0);
            else if (IsSelected || IsActive)
            {
                double time_ = time.TotalGameTime.TotalSeconds;
                // Sin + 1 lies in [0,2], so the scale swings between 1.0 and 1.1 about once per
                // 1.05 s (2π/6).
                float pulsate = (float)Math.Sin(time_ * 6) + 1;
                float scale = 1 + pulsate * 0.05f;
                sBatch.DrawString(Font, Header, pos, SelectedColor, 0, offset, scale, SpriteEffects.None, 0);
            }
            else
                sBatch.DrawString(Font, Header, pos, NormalColor, 0, offset, 1.0f, SpriteEffects.None, 0);

            //Draw List
            Vector2 posCon = pos;
            // The first item sits one line below the header.
            posCon.Y += this.myFont.LineSpacing; //new row
             
            // Draws at most howManyFit rows from top, and fewer when the list ends first. If top
            // is past the end, the count is zero or less and nothing is drawn.
            int howmanyDrawn = Math.Min(this.list.Count - top, this.howManyFit);
            if (top >= 0)
            {
                for (int i = top; i < howmanyDrawn + top; i++)
                {
                    offset = this.myFont.MeasureString(this.list[i]);

                    offset /= 2.0f;
                    offset.Y = 0;

                    // Items are highlighted only while the panel is active.
                    if (IsActive && i == index)
                        sBatch.DrawString(Font, list[i], posCon, SelectedColor, 0, offset, 1.0f, SpriteEffects.None, 0);
                    else
                        sBatch.DrawString(Font, list[i], posCon, NormalColor, 0, offset, 1.0f, SpriteEffects.None, 0);

                    posCon.Y += this.myFont.LineSpacing; //new row
                }
            }
            
            //if scrolled means we can scroll back up, draw the up arrow
            if(this.top > 0)
                sBatch.Draw(this.upArrow,
                    new Vector2(this.position.X + this.myBG.Width - this.upArrow.Width - 15,
                        this.position.Y + 60), Color.White);
            
            //if still have list contents left to display, draw down arrow.
            if (this.top + this.howManyFit < this.list.Count())
                sBatch.Draw(this.downArrow,
                     new Vector2(this.position.X + this.myBG.Width - this.downArrow.Width - 15,
                        this.position.Y + this.myBG.Height - this.downArrow.Height - 15), Color.White);
        }

        #endregion

        #region Input Handling

        /// <summary>
        /// Handles the input to ScrollPanel...
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="controllingPlayer">The controlling player.</param>
        public override void handleInput(InputState state, PlayerIndex? controllingPlayer)
        {
            if (IsActive)
            {
                // A new press, or a change of direction, scrolls at once. Holding the same
                // direction then repeats one step each time the counter reaches
                // OTHER_SCROLL_PAUSE.
                if (state.IsUpDown(controllingPlayer))
                {
                    if (this._LastScrollState != SCROLL_STATE.Up)
                    {
                        this.ScrollUpOne(controllingPlayer);
                        this.inputMSCounter = 0; //reset wait counter
                    }
                    else
                        if (this.inputMSCounter >= OTHER_SCROLL_PAUSE)
                        {
                            this.ScrollUpOne(controllingPlayer);
                            this.inputMSCounter = 0; //reset wait counter
                        }
                    this._LastScrollState = SCROLL_STATE.Up;
                }
                else if (state.IsDownDown(controllingPlayer))
                {
                    if (this._LastScrollState != SCROLL_STATE.Down)
                    {
                        this.ScrollDownOne(controllingPlayer);
                        this.inputMSCounter = 0;
                    }
                    else
                        if (this.inputMSCounter >= OTHER_SCROLL_PAUSE)
                        {
                            this.ScrollDownOne(controllingPlayer);
                            this.inputMSCounter = 0; //reset wait counter
                        }
                    this._LastScrollState = SCROLL_STATE.Down;
                }
                else //released state
                {
                    this._LastScrollState = SCROLL_STATE.None;
                    // On release, the state and counter reset so the next press scrolls
                    // immediately.
                    this.inputMSCounter = 0; //wait time to start paging
                }

                // Accept or cancel the menu? We pass in our ControllingPlayer, which may
                // either be null (to accept input from any player) or a specific index.
                // If we pass a null controlling player, the InputState helper returns to
                // us which player actually provided the input.
                PlayerIndex playerIndex;
                // Cancel and select are both checked in the same frame; cancel only deactivates
                // the panel.
                if (state.IsMenuCancel(controllingPlayer, out playerIndex))
                {
                    this.IsActive = false;
                }
                if (state.IsMenuSelect(controllingPlayer, out playerIndex))
                {
                    if (SelectionMade != null)
                        SelectionMade(this, new PlayerIndexEventArgs(playerIndex));
                }
            }
        }

        /// <summary>
        /// Triggers scroll logic for down
        /// </summary>
        /// <param name="controllingPlayer">The controlling player.</param>
        private void ScrollDownOne(PlayerIndex? controllingPlayer)
        {
            // Stops at the last item; no sound or event plays at the end. top is still re-checked
            // below. With any player allowed, the change is reported as player One's.
            if (index < this.list.Count - 1)
            {
                index++;
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
                if (SelectionChanged != null)
                    SelectionChanged(this, new PlayerIndexEventArgs(controllingPlayer ?? PlayerIndex.One));
            }
            // Moves top down until index is within top to top + howManyFit - 1.
            while (index >= top + this.howManyFit)
                top++;
        }

        /// <summary>
        /// Triggers the logic for scrolling up.
        /// </summary>
        /// <param name="controllingPlayer">The controlling player.</param>
        private void ScrollUpOne(PlayerIndex? controllingPlayer)
        {
            // Stops at the first item; no sound or event plays there.
            if (index > 0)
            {
                index--;
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
                if (SelectionChanged != null)
                    SelectionChanged(this, new PlayerIndexEventArgs(controllingPlayer ?? PlayerIndex.One));
            }
            // Moves top up until index is visible again.
            while (index < top)
                top--;
        }
        /// <summary>
        /// Gots the selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Pongout.Screens.PlayerIndexEventArgs"/> instance containing the event data.</param>
        private void gotSelected(object sender, PlayerIndexEventArgs args)
        {
            // Wired to Selected in the constructor; activating the panel makes handleInput
            // respond.
            this.IsActive = true;
        }

        /// <summary>
        /// Occurs when [selection changed], currently highlighted item.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> SelectionChanged;

        /// <summary>
        /// Occurs when [selection made], user enter'd a selection
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> SelectionMade;

        #endregion
    }
}
