/*
 * Builds the options menu: a header, sliders for effects and music volume, and Help and Back
 * buttons linked for up, down, left and right navigation. Moving a slider raises SliderMove, whose
 * handler sets the matching audio category's volume and stores the percentage in Pongout's shared
 * fields. Those same fields seed the sliders the next time the menu loads. HandleInput keeps a
 * slider in control while left or right is held, and otherwise lets the menu move the selection.
 */
using System;
using Pongout.StateManager;
using Pongout.Screens;
using Pongout.Sound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Objects;

namespace Pongout.Screens
{
    class OptionsMenuScreen:GoodMenuScreen
    {
        /// <summary>
        /// Total slider movement since the last feedback sound, and the slider's value at the last
        /// event.
        /// </summary>
        float sfxChange;
        float sfxLastFrame;
        /// <summary>
        /// How much movement must build up before the next feedback sound plays.
        /// </summary>
        float sfChangeCap = 0.05f;

        public override void LoadContent()
        {
            base.LoadContent();

            SpriteFont titleFont = screenContent.Load<SpriteFont>("GUI\\mainMenuFont");
            SpriteFont textFont = screenContent.Load<SpriteFont>("GUI\\smallFont");

            Texture2D header = screenContent.Load<Texture2D>("GUI\\header");
            HeaderPanel HeadPanel = new HeaderPanel(new Vector2(600, 95), titleFont, "Options", header);
            addComponenet(HeadPanel);

            Texture2D Percents1to11 = screenContent.Load<Texture2D>("GUI\\Sliders\\1to11");
            Texture2D sliderOnTex = screenContent.Load<Texture2D>("GUI\\Sliders\\sliderOn");
            Texture2D sliderOffTex = screenContent.Load<Texture2D>("GUI\\Sliders\\sliderOff");

            PercentSlider fxSlider = new PercentSlider(new Vector2(200, 250), new Vector2(232, 300), new Vector2(549, 300), "FX Volume", textFont, Percents1to11, sliderOnTex, sliderOffTex);
            fxSlider.Percent = Pongout.sFxPercent;
            addComponenet(fxSlider);
            fxSlider.SliderMove += new EventHandler<PlayerIndexEventArgs>(setFXVol);


            PercentSlider musicSlider = new PercentSlider(new Vector2(200, 400), new Vector2(232, 450), new Vector2(549, 450), "Music Volume", textFont, Percents1to11, sliderOnTex, sliderOffTex);
            musicSlider.Percent = Pongout.musicPercent;
            addComponenet(musicSlider);
            musicSlider.SliderMove += new EventHandler<PlayerIndexEventArgs>(setMusicVol);

            
            Texture2D buttonTex = screenContent.Load<Texture2D>("GUI\\Buttons\\large");
            BackGroundButton helpB = new BackGroundButton(new Vector2(200, 550), "Help", textFont, buttonTex);
            helpB.Selected += new EventHandler<PlayerIndexEventArgs>(instSelect);
            addComponenet(helpB);

            BackGroundButton backB = new BackGroundButton(new Vector2(450, 550), "Back", textFont, buttonTex);
            addComponenet(backB);
            backB.Selected += new EventHandler<PlayerIndexEventArgs>(backSelect);
            
            // Only these links are set; the effects slider gets no up link, and Back gets no right
            // or down link.
            fxSlider.DownConnection = musicSlider;

            musicSlider.UpConnection = fxSlider;
            musicSlider.DownConnection = helpB;

            helpB.UpConnection = musicSlider;
            helpB.RightConnection = backB;

            backB.UpConnection = musicSlider;
            backB.LeftConnection = helpB;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        private void setFXVol(object sender, PlayerIndexEventArgs e)
        {
            PercentSlider slid = (PercentSlider)sender;
            // With the last value at 0.50, moves to 0.52, 0.54 and 0.56 add up to 0.06 at 0.56, so
            // the cue plays there and the sum restarts at zero; small drags stay silent until they
            // add up.
            sfxChange += Math.Abs(sfxLastFrame - slid.Percent);
            sfxLastFrame = slid.Percent;

            if (sfxChange >= sfChangeCap)
            {
                sfxChange = 0;
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
            }

            // Lerp maps the slider's 0 to 1 range onto a volume from 0 to 2, so 0.5 gives 1.0.
            SoundEngine.getEngine().getAudioEngine().GetCategory("Fx").SetVolume(MathHelper.Lerp(0f, 2f, slid.Percent));
            Pongout.sFxPercent = slid.Percent;
        }
        private void setMusicVol(object sender, PlayerIndexEventArgs e)
        {
            PercentSlider slid = (PercentSlider)sender;

            SoundEngine.getEngine().getAudioEngine().GetCategory("Music").SetVolume(MathHelper.Lerp(0f, 2f, slid.Percent));
            Pongout.musicPercent = slid.Percent;
        }
        private void backSelect(object sender, PlayerIndexEventArgs e)
        {
            this.ExitScreen();
        }
        private void instSelect(object sender, PlayerIndexEventArgs e)
        {
            // Help is added on top of this screen rather than replacing it.
            this.ScreenManager.AddScreen(new HelpMenuScreen(), e.PlayerIndex);
        }

        public override void HandleInput(InputState input)
        {
            if (menuComps.Count > 0)
            {
                GuarenteeSelectedComp();
                // The exact type is compared, so a subclass of PercentSlider does not count as a
                // slider here.
                if (selectedComp.GetType() == typeof(PercentSlider))
                {
                    if (input.IsLeftDown(ControllingPlayer) || input.IsRightDown(ControllingPlayer))
                    {
                        // While left or right is held on an active slider, input goes only to the
                        // slider, and menu movement, select and cancel are skipped for this frame.
                        if (selectedComp.IsActive && selectedComp != null)
                        {
                            selectedComp.handleInput(input, ControllingPlayer);
                            return;
                        }
                    }
                }
                // The old selection is deactivated before the move; if the move lands on a slider,
                // that slider is made active at once so the next left or right press adjusts it.
                selectedComp.IsActive = false;
                checkMenuMovement(input);
                if (selectedComp.GetType() == typeof(PercentSlider))
                {
                    selectedComp.IsActive = true;
                    selectedComp.IsSelected = true;
                }

                PlayerIndex p;
                if (input.IsMenuSelect(ControllingPlayer, out p))
                {
                    OnSelectEntry(p);
                }
                if (input.IsMenuCancel(ControllingPlayer, out p))
                {
                    OnCancel(p);
                }
            }
        }

        private void GuarenteeSelectedComp()
        {
            if (selectedComp == null && menuComps.Count > 0)
            {
                foreach (MenuComponent comp in menuComps)
                {
                    // Picks the first enabled component in list order that is neither a header nor
                    // an image panel, and marks it selected and active.
                    if (comp.GetType() != typeof(ImagePanel) && comp.GetType() != typeof(HeaderPanel) && comp.IsEnabled)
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
