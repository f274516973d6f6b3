using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace Pongout.Input
{
    /// This class handles getting input for each controller/player.  It keeps track of
    /// which controller is which and also saves the last few states of the controller to fire off
    /// events deoending on the controller buttons.
    public class Controler
    {
        //Vars
        GamePadState current;
        GamePadState last;
        PlayerIndex myPlayer;

        /// The constructor for the Player Input.  Keeps track of player index
        /// and keeps track of his current and last input states.  
        public Controler(PlayerIndex player)
        {
            myPlayer = player;
            current = GamePad.GetState(myPlayer);
            // last starts equal to current, so firstPressed and firstReleased are false on the
            // first frame.
            last = GamePad.GetState(myPlayer);
        }

        /// Gets the new new current controller state and saves the old current input state
        /// to last.
        public void update()
        {
            last = current;
            current = GamePad.GetState(myPlayer);
        }

        /// Gets the current controller input state.  Controller input state tells which
        /// buttons are pressed (all of them) and the amount the sticks and trigers are being pressed.
        public GamePadState CurrentState
        {
            get { return current; }
        }

        /// Returns the amount that the left stick is being pressed on a controller.  0,0
        /// being center, no pressing the stick, and 1,1 being press all the way to the right and up.
        public Vector2 LeftStick
        {
            get { return current.ThumbSticks.Left; }
        }

        /// Returns the amount that the right stick is being pressed on a controller.  0,0
        /// being center, no pressing the stick, and 1,1 being press all the way to the right and up.
        public Vector2 RightStick
        {
            get { return current.ThumbSticks.Right; }
        }

        /// Returns the amount that the left trigger is being pressed on a controller.  0 being
        /// the trigger is not depressed.  1 being the trigger is completele depressed.
        public float LeftTrigger
        {
            get { return current.Triggers.Left; }
        }

        /// Returns the amount that the right trigger is being pressed on a controller.  0 being
        /// the trigger is not depressed.  1 being the trigger is completele depressed.
        public float RightTrigger
        {
            get { return current.Triggers.Right; }
        }

        /// Takes a button from a controller and returns true if that button is currently being pressed
        public bool isButtonDown(Buttons btn)
        {
            return current.IsButtonDown(btn);
        }

        /// Takes a button from a controller and returns true if that button is currently NOT being n pressed
        public bool isButtonUp(Buttons btn)
        {
            return current.IsButtonUp(btn);
        }

        /// Takes a button and returns true if that button is being pressed this frame, but was NOT
        /// being pressed in the last frame
        public bool firstPressed(Buttons btn)
        {
            return last.IsButtonUp(btn) && current.IsButtonDown(btn);
        }

        /// Takes a button and returns true if that button is being released this frame, but was
        /// being pressed in the last frame
        public bool firstReleased(Buttons btn)
        {
            return last.IsButtonDown(btn) && current.IsButtonUp(btn);
        }

        /// Returns true if the controller is currently connected to the game.
        public bool isConnected()
        {
            return current.IsConnected;
        }

        /// Returns the player index of the player this controller is associated with
        public PlayerIndex Player
        {
            get { return myPlayer; }
        }
    }
}
