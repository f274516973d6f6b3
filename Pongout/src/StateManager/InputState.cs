/*
 * Tracks keyboard and gamepad input for up to four players and turns it into yes/no questions for
 * menus and gameplay. Update must be called once per frame: it moves the current snapshots into
 * the last-frame arrays and then polls fresh ones, so every "new press" query compares this frame
 * with the previous one. The menu and pause queries are built from IsNewKeyPress and
 * IsNewButtonPress, and the left thumbstick directions are turned into edge-triggered presses by
 * threshold checks. The "currently down" queries read only the current snapshot. A null
 * controlling player means any of the four players may answer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Pongout.StateManager {
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of the input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState {
        /// <summary>
        /// Size of every per-player array; PlayerIndex One to Four convert to slots 0 to 3.
        /// </summary>
        public const int MaxInputs = 4;

        /// <summary>
        /// Snapshots taken by the latest Update call, one slot per player.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        /// <summary>
        /// Snapshots from the Update call before the latest one; these start as default states, so
        /// the first real press still counts as new.
        /// </summary>
        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Becomes true the first time a pad in that slot reports connected and is never cleared by
        /// this class.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        public InputState() {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        /// <summary>
        /// Call once per frame, before any query, or new-press checks will compare the wrong pair
        /// of frames.
        /// </summary>
        public void Update() {
            for (int i = 0; i < MaxInputs; i++) {
                // Saving the old state must come before polling, or the last and current snapshots
                // would be identical and no press would ever read as new.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Only sets the flag; a pad that later disconnects leaves it true.
                if (CurrentGamePadStates[i].IsConnected) {
                    GamePadWasConnected[i] = true;
                }
            }
        }

        #region Key

        // newKeyPress
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex) {
            // With a given player, only that player's keyboard slot is checked and playerIndex is
            // simply that player.
            if (controllingPlayer != null) {
                playerIndex = (PlayerIndex)controllingPlayer;

                int i = (int)playerIndex;

                // True only on the frame the key goes from up to down; holding the key returns
                // false on later frames.
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }
            else {
                // Players are tried in order One to Four and the first match stops the search, so
                // playerIndex names the first player who pressed; if nobody did, it is left as
                // Four.
                return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) || IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) || IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
                
            }
            
        }
        #endregion

        #region Button

        // newButtonPress
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex) {
            // Same edge rule as IsNewKeyPress, but the four left thumbstick directions are routed
            // to the threshold helpers below instead of the pad's own button reading.
            if (controllingPlayer != null) {
                playerIndex = (PlayerIndex)controllingPlayer;
                int i = (int)playerIndex;

                // remap the directions on the joy sticks to mimic the button inputs
                switch (button) {
                    case Buttons.LeftThumbstickLeft:
                        return newLeftJoyLeft(i);
                    case Buttons.LeftThumbstickDown:
                        return newLeftJoyDown(i);
                    case Buttons.LeftThumbstickRight:
                        return newLeftJoyRight(i);
                    case Buttons.LeftThumbstickUp:
                        return newLeftJoyUp(i);
                    default:
                        // Any other button is new only if it is down now and was up last frame.
                        return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
                }
            }
            else {
                // Searches players One to Four like IsNewKeyPress, with playerIndex ending as the
                // first match or Four.
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) || IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                    IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) || IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }
        #endregion

        #region JoySticks

        /// <summary>
        /// A new "up" needs the stick mostly vertical (|X| under 0.75) and Y to cross above 0.8
        /// this frame. Example: last Y 0.5, current Y 0.9, X 0.1 gives true; on the next frame last
        /// Y is 0.9, so it stays false until the stick falls back below 0.8.
        /// </summary>
        private bool newLeftJoyUp(int playNum) {
            float curLeftX, curLeftY, lastLeftY;
                curLeftX = CurrentGamePadStates[playNum].ThumbSticks.Left.X;
                curLeftY = CurrentGamePadStates[playNum].ThumbSticks.Left.Y;
                lastLeftY = LastGamePadStates[playNum].ThumbSticks.Left.Y;

                if (Math.Abs(curLeftX) < .75f && curLeftY > 0.8f && lastLeftY < 0.8f)
                    return true;
                return false;
        }
        // down-up press
        private bool newLeftJoyDown(int playNum) {
            // Mirror of the up check: X must stay within 0.75 and Y must cross below -0.8 this
            // frame.
            float curLeftX, curLeftY, lastLeftY;
            curLeftX = CurrentGamePadStates[playNum].ThumbSticks.Left.X;
            curLeftY = CurrentGamePadStates[playNum].ThumbSticks.Left.Y;
            lastLeftY = LastGamePadStates[playNum].ThumbSticks.Left.Y;

            if (Math.Abs(curLeftX) < .75f && curLeftY < -0.8f && lastLeftY > -0.8f)
                return true;
            return false;
        }

        /// <summary>
        /// Here the roles swap: Y must stay within 0.75 while X crosses below -0.8, so a diagonal
        /// push does not count as left.
        /// </summary>
        private bool newLeftJoyLeft(int playNum) {
            float curLeftX, curLeftY, lastLeftX;
            curLeftX = CurrentGamePadStates[playNum].ThumbSticks.Left.X;
            curLeftY = CurrentGamePadStates[playNum].ThumbSticks.Left.Y;
            lastLeftX = LastGamePadStates[playNum].ThumbSticks.Left.X;

            if (Math.Abs(curLeftY) < .75f && curLeftX < -0.8f && lastLeftX > -0.8f)
                return true;
            return false;
        }

        /// <summary>
        /// X must cross above 0.8 this frame while Y stays within 0.75.
        /// </summary>
        private bool newLeftJoyRight(int playNum) {
            float curLeftX, curLeftY, lastLeftX;
            curLeftX = CurrentGamePadStates[playNum].ThumbSticks.Left.X;
            curLeftY = CurrentGamePadStates[playNum].ThumbSticks.Left.Y;
            lastLeftX = LastGamePadStates[playNum].ThumbSticks.Left.X;

            if (Math.Abs(curLeftY) < .75f && curLeftX > 0.8f && lastLeftX < 0.8f)
                return true;
            return false;
        }
        #endregion

        #region Menu

        // isMenuSelect
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex) {
            // Space, Enter or the A button; playerIndex comes from whichever check ran last in the
            // short-circuit chain.
            return (IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex));
        }

        // isMenuCancel
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex) {
            // Escape, B or Start; Escape and Start also count as pause in IsPauseGame, so one
            // press can satisfy both queries.
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex));
        }

        // isMenuUp
        public bool IsMenuUp(PlayerIndex? controllingPlayer) {
            // The player found is thrown away; only whether any source fired matters.
            PlayerIndex player;
            return (IsNewKeyPress(Keys.Up, controllingPlayer, out player) ||
                IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out player)||
                IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out player));
        }

        // isMenuDown
        public bool IsMenuDown(PlayerIndex? controllingPlayer) {
            // Same shape as IsMenuUp: Down key, D-pad down or a new downward stick flick.
            PlayerIndex player;
            return (IsNewKeyPress(Keys.Down, controllingPlayer, out player) ||
                IsNewButtonPress(Buttons.DPadDown,controllingPlayer, out player) ||
                IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out player));
        }

        // isMenuLeft
        public bool IsMenuLeft(PlayerIndex? controllingPlayer) {
            // Left key, D-pad left or a new leftward stick flick.
            PlayerIndex player;
            return (IsNewKeyPress(Keys.Left, controllingPlayer, out player) ||
                IsNewButtonPress(Buttons.DPadLeft,controllingPlayer, out player)||
                IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out player));
        }

        // isMenuRight
        public bool IsMenuRight(PlayerIndex? controllingPlayer) {
            // Right key, D-pad right or a new rightward stick flick.
            PlayerIndex player;
            return (IsNewKeyPress(Keys.Right, controllingPlayer, out player) ||
                IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out player) ||
                IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out player));
        }
        #endregion

        // isPauseGame
        public bool IsPauseGame(PlayerIndex? controllingPlayer) {
            // Escape, Start or Back, each as a new press this frame.
            PlayerIndex player;
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out player) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out player) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out player));
        }

        #region Currently Down

        // isUpDown : is the user currently pressing up
        public bool IsUpDown(PlayerIndex? controllingPlayer) {
            // Unlike the menu queries, this reads only the current snapshot, so it stays true
            // every frame the input is held.
            if (controllingPlayer != null) {
                PlayerIndex player = (PlayerIndex)controllingPlayer;
                int i = (int)player;

                // The stick counts as up past 0.5, a lower bar than the 0.8 used by the new-press
                // helpers, and here there is no limit on X.
                return CurrentKeyboardStates[i].IsKeyDown(Keys.Up) ||
                    CurrentGamePadStates[i].IsButtonDown(Buttons.DPadUp) ||
                        CurrentGamePadStates[i].ThumbSticks.Left.Y > 0.5;
            }
            else {
                // With no player given, true if any of the four players is pressing up.
                return IsUpDown(PlayerIndex.One) ||
                    IsUpDown(PlayerIndex.Two) ||
                    IsUpDown(PlayerIndex.Three) ||
                    IsUpDown(PlayerIndex.Four);
            }
        }

        // isDownDown: is the user currently pressing down
        public bool IsDownDown(PlayerIndex? controllingPlayer) {
            if (controllingPlayer != null) {
                PlayerIndex player = (PlayerIndex)controllingPlayer;
                int i = (int)player;

                // Down key, D-pad down or stick Y below -0.5.
                return CurrentKeyboardStates[i].IsKeyDown(Keys.Down) ||
                    CurrentGamePadStates[i].IsButtonDown(Buttons.DPadDown) ||
                        CurrentGamePadStates[i].ThumbSticks.Left.Y < -0.5;
            }
            else {
                return IsDownDown(PlayerIndex.One) ||
                    IsDownDown(PlayerIndex.Two) ||
                    IsDownDown(PlayerIndex.Three) ||
                    IsDownDown(PlayerIndex.Four);
            }
        }

        // isLeftDown : is the user currently pressing left
        public bool IsLeftDown(PlayerIndex? controllingPlayer) {
            if (controllingPlayer != null) {
                PlayerIndex player = (PlayerIndex)controllingPlayer;
                int i = (int)player;
                
                // Unlike up and down, the stick part here uses the pad's own LeftThumbstickLeft
                // button reading rather than a threshold on X.
                return CurrentKeyboardStates[i].IsKeyDown(Keys.Left) ||
                    CurrentGamePadStates[i].IsButtonDown(Buttons.DPadLeft) ||
                    CurrentGamePadStates[i].IsButtonDown(Buttons.LeftThumbstickLeft);
            }
            else {
                return IsLeftDown(PlayerIndex.One) ||
                    IsLeftDown(PlayerIndex.Two) ||
                    IsLeftDown(PlayerIndex.Three) ||
                    IsLeftDown(PlayerIndex.Four);
            }
        }

        // isRightDown : is the user currently pressing right
        public bool IsRightDown(PlayerIndex? controllingPlayer) {
            if (controllingPlayer != null) {
                PlayerIndex player = (PlayerIndex)controllingPlayer;
                int i = (int)player;
                
                // Right key, D-pad right or the pad's own LeftThumbstickRight reading.
                return CurrentKeyboardStates[i].IsKeyDown(Keys.Right) ||
                    CurrentGamePadStates[i].IsButtonDown(Buttons.DPadRight) ||
                    CurrentGamePadStates[i].IsButtonDown(Buttons.LeftThumbstickRight);
            }
            else {
                // With no player given, true if any of the four players is pressing right.
                return IsRightDown(PlayerIndex.One) ||
                    IsRightDown(PlayerIndex.Two) ||
                    IsRightDown(PlayerIndex.Three) ||
                    IsRightDown(PlayerIndex.Four);
            }
        }
        #endregion

    }
}
