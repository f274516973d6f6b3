/*
 * Packs a controller's held buttons into a ControllerButtons flag set, along with both stick
 * positions, and can turn that snapshot back into a GamePadState. The constructor that takes a
 * Controler maps each Buttons value to its flag. GetButtons applies the reverse mapping, so the
 * two tables must list the same sixteen pairs. Trigger pressure is not carried as an analog
 * amount, only as button flags.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Input;
using PongoutData;
#endregion

namespace Pongout.Networking.TagData
{
    public class ControllerWrapper
    {
        public ControllerButtons ButtonsPressed
        {
            get;
            set;
        }

        public Vector2 LeftJoy
        {
            get;
            set;
        }

        public Vector2 RightJoy
        {
            get;
            set;
        }


        /// <summary>
        /// Holds the state rebuilt on the first read of GamePadState. It is not cleared when
        /// ButtonsPressed or the sticks change later, so those must be set before that first read.
        /// </summary>
        private GamePadState? m_GamePadState = null;
        public ControllerWrapper(Controler controller)
        {
            // Starts with no flags and ORs in one flag per held button, so holding A and Start
            // gives A | Start.
            ControllerButtons button = 0;
            if (controller.isButtonDown(Buttons.LeftStick))
                button = button | ControllerButtons.LeftJoystick;
            if (controller.isButtonDown(Buttons.RightStick))
                button = button | ControllerButtons.RightJoystick;
            if (controller.isButtonDown(Buttons.X))
                button = button | ControllerButtons.X;
            if (controller.isButtonDown(Buttons.Y))
                button = button | ControllerButtons.Y;
            if (controller.isButtonDown(Buttons.A))
                button = button | ControllerButtons.A;
            if (controller.isButtonDown(Buttons.B))
                button = button | ControllerButtons.B;
            if (controller.isButtonDown(Buttons.DPadUp))
                button = button | ControllerButtons.DPadUp;
            if (controller.isButtonDown(Buttons.DPadDown))
                button = button | ControllerButtons.DPadDown;
            if (controller.isButtonDown(Buttons.DPadLeft))
                button = button | ControllerButtons.DPadLeft;
            if (controller.isButtonDown(Buttons.DPadRight))
                button = button | ControllerButtons.DPadRight;
            if (controller.isButtonDown(Buttons.Back))
                button = button | ControllerButtons.Back;
            if (controller.isButtonDown(Buttons.Start))
                button = button | ControllerButtons.Start;
            if (controller.isButtonDown(Buttons.LeftShoulder))
                button = button | ControllerButtons.LeftBumper;
            if (controller.isButtonDown(Buttons.RightShoulder))
                button = button | ControllerButtons.RightBumper;
            if (controller.isButtonDown(Buttons.LeftTrigger))
                button = button | ControllerButtons.LeftTrigger;
            if (controller.isButtonDown(Buttons.RightTrigger))
                button = button | ControllerButtons.RightTrigger;

            ButtonsPressed = button;
            // Stick values come from the controller's current state, the same reading the button
            // checks used.
            LeftJoy = controller.LeftStick;
            RightJoy = controller.RightStick;
        }

        /// <summary>
        /// Creates an empty snapshot with no buttons and centered sticks, to be filled through the
        /// properties.
        /// </summary>
        public ControllerWrapper()
        {
            ButtonsPressed = 0;
            LeftJoy = Vector2.Zero;
            RightJoy = Vector2.Zero;
        }

        public GamePadState GamePadState
        {
            get
            {
                if (!m_GamePadState.HasValue)
                {
                    // Both trigger amounts are passed as 0, so the rebuilt state reports fully
                    // released analog triggers even when a trigger button flag is set.
                    m_GamePadState = new GamePadState(
                        LeftJoy, RightJoy, 0, 0, GetButtons());
                }
                return m_GamePadState.Value;
            }
        }

        /// <summary>
        /// Reverses the constructor's mapping and turns each set flag into its Buttons value.
        /// </summary>
        private Buttons GetButtons()
        {
            Buttons button = 0;

            if (And(ControllerButtons.LeftJoystick))
                button = button | Buttons.LeftStick;
            if (And(ControllerButtons.RightJoystick))
                button = button | Buttons.RightStick;
            if (And(ControllerButtons.X))
                button = button | Buttons.X;
            if (And(ControllerButtons.Y))
                button = button | Buttons.Y;
            if (And(ControllerButtons.A))
                button = button | Buttons.A;
            if (And(ControllerButtons.B))
                button = button | Buttons.B;
            if (And(ControllerButtons.DPadUp))
                button = button | Buttons.DPadUp;
            if (And(ControllerButtons.DPadDown))
                button = button | Buttons.DPadDown;
            if (And(ControllerButtons.DPadLeft))
                button = button | Buttons.DPadLeft;
            if (And(ControllerButtons.DPadRight))
                button = button | Buttons.DPadRight;
            if (And(ControllerButtons.Back))
                button = button | Buttons.Back;
            if (And(ControllerButtons.Start))
                button = button | Buttons.Start;
            if (And(ControllerButtons.LeftBumper))
                button = button | Buttons.LeftShoulder;
            if (And(ControllerButtons.RightBumper))
                button = button | Buttons.RightShoulder;
            if (And(ControllerButtons.LeftTrigger))
                button = button | Buttons.LeftTrigger;
            if (And(ControllerButtons.RightTrigger))
                button = button | Buttons.RightTrigger;

            return button;
        }
        
        /// <summary>
        /// Returns true only when every bit of buttonCheck is set in ButtonsPressed. For a single
        /// flag, this means that button was held.
        /// </summary>
        private bool And(ControllerButtons buttonCheck)
        {
            return ((ushort)(ButtonsPressed & buttonCheck)) ==
                (ushort)buttonCheck;
        }
    }
}
