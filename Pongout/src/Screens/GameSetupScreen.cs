/*
 * Builds the game setup menu: two percent sliders for ball speed and spin, a segment slider for
 * game time, and Next and Back buttons, linked into a navigation graph through their Up, Down,
 * Left and Right connections. Next copies the three slider values into the shared
 * Pongout.Instance.GameSettings and pushes a MapSelectScreen, while Back calls ExitScreen.
 * HandleInput replaces the base version. Left and right adjust the selected slider while it is
 * active, and the buttons are kept inactive so left and right move between them. LoadContent sets
 * the first selection and all links, so it must run before input is handled.
 */
using System;
using System.Linq;
using Pongout.Util;
using Pongout.StateManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Sound;

namespace Pongout.Screens
{
    class GameSetupScreen : GoodMenuScreen
    {
        /// <summary>
        /// The three sliders are kept as fields because nextSelect reads their values when Next is
        /// chosen.
        /// </summary>
        PercentSlider speed;
        PercentSlider spin;
        SegmentSlider time;
        /// <summary>
        /// Kept as a field so HandleInput can check IsEnabled before redirecting the selection to
        /// it.
        /// </summary>
        BackGroundButton nextBtn;
        

        public GameSetupScreen()
            : base()
        {
        }

        public override void LoadContent()
        {
            // Must come first: the base call creates screenContent, which every Load below uses.
            base.LoadContent();
            SpriteFont mainFont = screenContent.Load<SpriteFont>("GUI\\mainMenuFont");
            SpriteFont smallFont = screenContent.Load<SpriteFont>("GUI\\smallFont");
            Texture2D smallBtn = screenContent.Load<Texture2D>("GUI\\Buttons\\small");

            nextBtn = new BackGroundButton(new Vector2(160, 550), "Next", smallFont, smallBtn);
            nextBtn.Selected += nextSelect;
            addComponenet(nextBtn);

            Texture2D headTexture = screenContent.Load<Texture2D>("GUI\\header");
            HeaderPanel head = new HeaderPanel(new Vector2(600, 95), mainFont, "Game Setup", headTexture);
            addComponenet(head);

            Texture2D percentSlider = screenContent.Load<Texture2D>("GUI\\Sliders\\1to5");
            Texture2D barOn = screenContent.Load<Texture2D>("GUI\\Sliders\\sliderOn");
            Texture2D barOff = screenContent.Load<Texture2D>("GUI\\Sliders\\sliderOff");

            speed = new PercentSlider(new Vector2(160, 248), new Vector2(186, 307), new Vector2(465, 307), "Ball Speed", smallFont, percentSlider, barOn, barOff);
            // Both percent sliders start at the midpoint, 0.5.
            speed.Percent = 0.5f;
            addComponenet(speed);

            spin = new PercentSlider(new Vector2(160, 400), new Vector2(186, 457), new Vector2(465, 457), "Ball Spin", smallFont, percentSlider, barOn, barOff);
            spin.Percent = 0.5f;
            addComponenet(spin);

            Texture2D segSlider = screenContent.Load<Texture2D>("GUI\\Sliders\\1to10");
            time = new SegmentSlider(new Vector2(160, 95), "Game Time", smallFont, segSlider, barOn, barOff);
            // Starts at six segments; unless changed, nextSelect turns this into 60 * 6 = 360 for
            // GameDurration.
            time.SliderValue = 6;
            addComponenet(time);

            // Next starts selected and active, so GuarenteeSelectedComp finds a selection already
            // set.
            selectedComp = nextBtn;
            selectedComp.IsSelected = true;
            selectedComp.IsActive = true;
            BackGroundButton backBtn = new BackGroundButton(new Vector2(343, 550), "Back", smallFont, smallBtn);
            addComponenet(backBtn);
            backBtn.Selected += backSelect;

            // Going down the links run time, speed, spin, Back, and Next and Back are joined left
            // and right. Time has no up link, and Next has no down or left link, so those presses
            // do nothing there.
            speed.UpConnection = time;
            speed.DownConnection = spin;

            spin.UpConnection = speed;
            spin.DownConnection = backBtn;

            nextBtn.RightConnection = backBtn;
            nextBtn.UpConnection = spin;

            time.DownConnection = speed;

            backBtn.UpConnection = spin;
            backBtn.LeftConnection = nextBtn;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        void backSelect(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        void nextSelect(object sender, PlayerIndexEventArgs e)
        {
            // Writes into the settings object that MainMenuScreen created; the map screen is then
            // pushed for the player who pressed Next.
            Pongout.Instance.GameSettings.BallSpeedPercent = speed.Percent;
            Pongout.Instance.GameSettings.BallSpinPercent = spin.Percent;
            Pongout.Instance.GameSettings.GameDurration = 60 * time.SliderValue;
            MapSelectScreen map = new MapSelectScreen();
            ScreenManager.AddScreen(map, e.PlayerIndex);
        }
        public override void HandleInput(InputState input)
        {
            if (menuComps.Count > 0)
            {
                GuarenteeSelectedComp();


                // Left or right on an active component (a slider here) goes to that component and
                // ends input for the frame, so no navigation, select or cancel happens that frame.
                if (input.IsLeftDown(ControllingPlayer) || input.IsRightDown(ControllingPlayer))
                {
                    if (selectedComp.IsActive && selectedComp != null)
                    {
                        selectedComp.handleInput(input, ControllingPlayer);
                        return;
                    }
                }

                //Reset selected component/unselect from old component
                MenuComponent oldComp = SelectedEntry;
                // The old selection is cleared and the new one flagged again below; when no
                // direction is pressed, SelectedEntry is still the old component and simply gets
                // its flags back.
                oldComp.IsActive = false;
                oldComp.IsSelected = false;

                //Determine if the selected component has changed
                checkMenuMovement(input);

                //If the back button was entered from anything but the next button,
                //select the next button instead when it is enabled
                if (SelectedEntry.GetType() == typeof(BackGroundButton))
                {
                    BackGroundButton btn = (BackGroundButton)SelectedEntry;
                    if (btn.Text.Equals("Back"))
                    {
                        // oldComp is a BackGroundButton when arriving from Next, or when Back was
                        // already selected and nothing moved; in both cases Back keeps the
                        // selection. Arriving down from the spin slider sends the selection to
                        // Next instead.
                        if (oldComp.GetType() == typeof(BackGroundButton))
                        {
                            //Entered from the next button, so the back button stays selected
                        }
                        else if(nextBtn.IsEnabled)
                        {
                            SelectedEntry.IsSelected = false;
                            selectedComp = nextBtn;
                            SelectedEntry.IsSelected = true;
                        }
                    }
                    // Buttons are only selected, never made active, so a left or right press skips
                    // the branch at the top and moves between Next and Back.
                    selectedComp.IsSelected = true;
                }
                else
                {
                    // Sliders are made active so the next left or right press adjusts them.
                    selectedComp.IsActive = true;
                    selectedComp.IsSelected = true;
                }


                PlayerIndex playerIndex;

                // Accept or cancel the menu? We pass in our ControllingPlayer, which may
                // either be null (to accept input from any player) or a specific index.
                // If we pass a null controlling player, the InputState helper returns to
                // us which player actually provided the input. We pass that through to
                // OnSelectEntry and OnCancel, so they can tell which player triggered them.
                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    // Select and cancel are both checked in the same frame, so both handlers can
                    // run if both inputs are reported.
                    OnSelectEntry(playerIndex);
                }
                if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                {
                    OnCancel(playerIndex);
                }
            }
        }
        /// <summary>
        /// When nothing is selected, picks the first enabled component that is neither an
        /// ImagePanel nor a HeaderPanel, in menuComps order; unlike the base class it also makes it
        /// active.
        /// </summary>
        private void GuarenteeSelectedComp()
        {
            if (selectedComp == null && menuComps.Count > 0)
            {
                foreach (MenuComponent comp in menuComps)
                {
                    if (comp.GetType() != typeof(ImagePanel) &&
                        comp.GetType() != typeof(HeaderPanel) &&
                        comp.IsEnabled)
                    {
                        selectedComp = comp;
                        comp.IsSelected = true;
                        comp.IsActive = true;
                        break;
                    }
                }
            }
        }
    }
}
