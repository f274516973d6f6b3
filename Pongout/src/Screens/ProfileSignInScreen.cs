#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Pongout.StateManager;
#endregion

namespace Pongout.Screens
{
    /// <summary>
    /// Makes sure the controlling player has a profile signed in before a network game. If nobody
    /// is signed in it shows the Guide's sign-in; once a profile is signed in it raises
    /// ProfileSignedIn and goes away. If the Guide closes with nobody signed in, it just goes away.
    /// Nothing is drawn: the Guide draws itself, so the screen is a popup over the menu.
    /// </summary>
    class ProfileSignInScreen : GameScreen
    {
        #region Fields

        NetworkSessionType sessionType;
        bool signInShown;

        #endregion

        #region Events

        public event EventHandler<EventArgs> ProfileSignedIn;

        #endregion

        #region Initialization

        public ProfileSignInScreen(NetworkSessionType sessionType)
        {
            this.sessionType = sessionType;

            IsPopup = true;
        }

        #endregion

        #region Update

        /// <summary>
        /// Waits while the Guide is open. The transition times are zero, so ExitScreen removes
        /// the screen at once and the event is raised only once.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (Guide.IsVisible)
                return;

            if (Gamer.SignedInGamers[ControllingPlayer.Value] != null)
            {
                if (ProfileSignedIn != null)
                    ProfileSignedIn(this, EventArgs.Empty);

                ExitScreen();
            }
            else if (!signInShown)
            {
                // One pane; a LIVE session needs an online profile.
                Guide.ShowSignIn(1, sessionType == NetworkSessionType.PlayerMatch);
                signInShown = true;
            }
            else
            {
                ExitScreen();
            }
        }

        #endregion
    }
}
