/*
 * Provides the shared behaviour of menu screens built from MenuComponent objects. Subclasses add
 * components in LoadContent through addComponenet and wire their direction links, and this class
 * updates, draws and navigates them. selectedComp holds the current component: HandleInput either
 * hands all input to it when it is active, or moves the selection along the links and passes a
 * select to its OnSelect. Assets come from a per-screen ContentManager created in LoadContent and
 * unloaded in UnloadContent, so subclasses call base.LoadContent before loading anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pongout.StateManager;
using Pongout.Util;
using Microsoft.Xna.Framework;
using Pongout.Sound;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Pongout.Screens
{
    abstract class GoodMenuScreen : GameScreen
    {
        /// <summary>
        /// Kept in draw order, with ImagePanels at the front; see addComponenet.
        /// </summary>
        protected List<MenuComponent> menuComps = new List<MenuComponent>();
        /// <summary>
        /// Created in LoadContent with root "Content"; null until then.
        /// </summary>
        protected ContentManager screenContent;

        protected IList<MenuComponent> MenuEntries
        {
            get { return menuComps; }
        }

        /// <summary>
        /// The current component; null until HandleInput picks one or a subclass sets it.
        /// </summary>
        protected MenuComponent selectedComp;
        protected MenuComponent SelectedEntry
        {
            get { return selectedComp; }
        }

        public GoodMenuScreen()
        {
            // Zero transition times make menus appear and disappear at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Reused if LoadContent runs again, so the same ContentManager keeps its loaded
            // assets.
            if (screenContent == null)
                screenContent = new ContentManager(ScreenManager.Game.Services, "Content");
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            // ContentManager.Unload disposes every asset loaded through it, so components must not
            // use their textures or fonts after this.
            screenContent.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            // Every component is updated every frame, whether or not this screen has focus.
            foreach(MenuComponent comp in menuComps)
            {
                comp.update(gameTime);
            }
        }
        public override void HandleInput(InputState input)
        {
            if (menuComps.Count > 0)
            {
                #region Set the first slected component
                // Picks the first enabled component that is not an ImagePanel or HeaderPanel; it
                // is selected but not made active, so navigation keys can move away from it.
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
                            break;
                        }
                    }
                }
                #endregion

            
                // An active component takes all input for the frame. Returning here also skips the
                // cancel check below. With no component selected only cancel is checked.
                if (selectedComp != null && selectedComp.IsActive)
                {
                    selectedComp.handleInput(input, ControllingPlayer);
                    return;
                }
                else if (selectedComp != null)
                {
                    // Navigation runs before select, so a select pressed in the same frame as a
                    // move acts on the newly selected component.
                    checkMenuMovement(input);
                    PlayerIndex playerIndex;

                    // Accept or cancel the menu? We pass in our ControllingPlayer, which may
                    // either be null (to accept input from any player) or a specific index.
                    // If we pass a null controlling player, the InputState helper returns to
                    // us which player actually provided the input. We pass that through to
                    // OnSelectEntry and OnCancel, so they can tell which player triggered them.
                    if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                    {
                        OnSelectEntry(playerIndex);
                    }
                }
            }
            
            // Reached when nothing is selected or the selection is inactive, so cancel works on
            // both paths but not while a component is active.
            PlayerIndex p;
            if (input.IsMenuCancel(ControllingPlayer, out p))
            {
                OnCancel(p);
            }
        }

        /// <summary>
        /// Each direction follows the link for that direction, and keeps following the same
        /// direction past disabled components. It stops at the first enabled one, at a null link,
        /// or on coming back to the current component. Example: from A, with Up link B (disabled)
        /// whose Up link is C (enabled), C becomes selected and the cue plays once. A null first
        /// link returns from the whole method, so directions tested later are skipped that frame.
        /// </summary>
        protected virtual void checkMenuMovement(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                MenuComponent newEntry = selectedComp.UpConnection;
                if (newEntry == null)
                    return;

                while (newEntry != null && !newEntry.Equals(selectedComp))
                {
                    if (newEntry.IsEnabled)
                    {
                        SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
                        selectedComp.IsSelected = false;
                        newEntry.IsSelected = true;
                        selectedComp = newEntry;
                        // break rather than return, so a later direction pressed in the same frame
                        // starts from the new selection; the Left branch, tested last, returns
                        // instead.
                        break;
                    }
                    newEntry = newEntry.UpConnection;
                }
            }
            if (input.IsMenuDown(ControllingPlayer))
            {
                MenuComponent newEntry = selectedComp.DownConnection;
                if (newEntry == null)
                    return;

                while (newEntry != null && !newEntry.Equals(selectedComp))
                {
                    if (newEntry.IsEnabled)
                    {
                        SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
                        selectedComp.IsSelected = false;
                        newEntry.IsSelected = true;
                        selectedComp = newEntry;
                        break;
                    }
                    newEntry = newEntry.DownConnection;
                }
            }
            if (input.IsMenuRight(ControllingPlayer))
            {
                MenuComponent newEntry = selectedComp.RightConnection;
                if (newEntry == null)
                    return;

                while (newEntry != null && !newEntry.Equals(selectedComp))
                {
                    if (newEntry.IsEnabled)
                    {
                        SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
                        selectedComp.IsSelected = false;
                        newEntry.IsSelected = true;
                        selectedComp = newEntry;
                        break;
                    }
                    newEntry = newEntry.RightConnection;
                }
            }
            if (input.IsMenuLeft(ControllingPlayer))
            {
                MenuComponent newEntry = selectedComp.LeftConnection;
                if (newEntry == null)
                    return;

                while (newEntry != null && !newEntry.Equals(selectedComp))
                {
                    if (newEntry.IsEnabled)
                    {
                        SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("selectChange");
                        selectedComp.IsSelected = false;
                        newEntry.IsSelected = true;
                        selectedComp = newEntry;
                        return;
                    }
                    newEntry = newEntry.LeftConnection;
                }
            }
        }
        /// <summary>
        /// Passes the select to the current component's OnSelect, with the player who pressed it.
        /// </summary>
        protected virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            selectedComp.OnSelect(playerIndex);
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }
        /// <summary>
        /// Event-handler form of OnCancel, so cancel can be attached to a component's event; it
        /// forwards to the virtual overload, so subclass overrides still apply.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Draw each menu entry in turn. Spritebatches cant be nested so they must all be sequentially started...ugh
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // One Deferred batch with NonPremultiplied blending for all components; they draw in
            // list order, so later components appear over earlier ones.
            foreach (MenuComponent comp in MenuEntries)
            {
                comp.draw(ScreenManager.SpriteBatch, gameTime);
            }
            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// ImagePanels go to the front of the list so they are drawn first, behind the buttons,
        /// even when added last as MainMenuScreen does. Everything else keeps its insertion order.
        /// </summary>
        public void addComponenet(MenuComponent comp)
        {
            if (comp.GetType() == typeof(ImagePanel))
            {
                menuComps.Insert(0, comp);
            }
            else
            {
                menuComps.Add(comp);
            }
        }
    }
}
