using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Pongout.Input;
using Pongout.Objects;
using Pongout.Physics;

namespace Pongout.Networking.TagData
{
    /// <summary>
    /// A wrapper for ControlerWrapper.  
    /// holds the current state of the controler as well as the
    /// previous state.
    /// </summary>
    public class InputWrapper
    {
        /// <summary>
        /// Holds the current state of the controler
        /// </summary>
        public ControllerWrapper CurrentState { get; set; }
        /// <summary>
        /// Holds the previous state of the controler
        /// </summary>
        public ControllerWrapper PreviousState { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public InputWrapper()
        {
            this.CurrentState = new ControllerWrapper();
            this.PreviousState = new ControllerWrapper();
        }

        /// <summary>
        /// This updates by setting the PreviousState to the CurrentState
        /// without changing the CurrentState
        /// </summary>
        public void Update()
        {
            // After this both properties refer to the same object, so StateChanged is false and
            // JustPressed is false until a new CurrentState is assigned.
            this.PreviousState = this.CurrentState;
        }

        /// <summary>
        /// handles updating our buttons for us by removing the need for doing this
        /// manually by setting the CurrentState to PreviousState then creating a 
        /// new CurrentState
        /// </summary>
        /// <param name="controler">Controler to check for changes with</param>
        public void Update(Controler controler)
        {
            this.PreviousState = this.CurrentState;
            this.CurrentState = new ControllerWrapper(controler);
        }

        /// <summary>
        /// Update the InputWrapper using a ControllerWrapper also keeps the Network's ControllerWrapper
        /// updated with the current device's controller
        /// </summary>
        /// <param name="wrapper"></param>
        public void Update(ControllerWrapper wrapper, Controler controler)
        {
            this.PreviousState = this.CurrentState;
            // The passed-in wrapper becomes CurrentState and is changed below.
            this.CurrentState = wrapper;

            // keep the network wrapper up to date with the device's state
            ControllerWrapper deviceWrapper = new ControllerWrapper(controler);
            // Merges local device input into the network state. Buttons are ORed and stick vectors
            // are added, so (0.5,0) plus (0.5,0) gives (1,0).
            this.CurrentState.ButtonsPressed |= deviceWrapper.ButtonsPressed;
            this.CurrentState.LeftJoy += deviceWrapper.LeftJoy;
            this.CurrentState.RightJoy += deviceWrapper.RightJoy;
        }

        /// <summary>
        /// Check to see of button was pressed "just now"
        /// </summary>
        /// <param name="button">button to check</param>
        /// <returns>true if pressed this update but not the last update</returns>
        public bool JustPressed(Buttons button)
        {
            // Reads GamePadState, while StateChanged compares ButtonsPressed.
            GamePadState currentState = this.CurrentState.GamePadState;

            if (currentState.IsButtonDown(button))
                return !this.PreviousState.GamePadState.IsButtonDown(button);

            return false;
        }

        public bool StateChanged
        {
            get
            {
                // Cancels if any button is pressed that wasn't pressed last update
                if ((CurrentState.ButtonsPressed & PreviousState.ButtonsPressed) != CurrentState.ButtonsPressed)
                    return true;

                if (CurrentState.LeftJoy != PreviousState.LeftJoy)
                    return true;

                if (CurrentState.RightJoy != PreviousState.RightJoy)
                    return true;

                return false;
            }
        }
    }
}
