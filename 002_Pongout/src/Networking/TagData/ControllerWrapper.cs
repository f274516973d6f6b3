#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Input;
using PongoutData;
#endregion

namespace Pongout.Networking.TagData
{
    /// <summary>
    /// Packs a controller snapshot into button flags plus both stick vectors so it can be sent
    /// between consoles, and rebuilds a GamePadState on the receiving end.
    /// </summary>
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


        private GamePadState? m_GamePadState = null;
        /// <summary>
        /// Reads digital buttons only. Analog trigger pressure is reduced to the trigger's button
        /// state.
        /// </summary>
        public ControllerWrapper(Controler controller)
        {
            ControllerButtons button = 0;
            if (controller.isButtonDown(Buttons.LeftStick))
                button = button | ControllerButtons.LEFTS;
            if (controller.isButtonDown(Buttons.RightStick))
                button = button | ControllerButtons.RIGHTS;
            if (controller.isButtonDown(Buttons.X))
                button = button | ControllerButtons.X;
            if (controller.isButtonDown(Buttons.Y))
                button = button | ControllerButtons.Y;
            if (controller.isButtonDown(Buttons.A))
                button = button | ControllerButtons.A;
            if (controller.isButtonDown(Buttons.B))
                button = button | ControllerButtons.B;
            if (controller.isButtonDown(Buttons.DPadUp))
                button = button | ControllerButtons.DUP;
            if (controller.isButtonDown(Buttons.DPadDown))
                button = button | ControllerButtons.DDWN;
            if (controller.isButtonDown(Buttons.DPadLeft))
                button = button | ControllerButtons.DLEFT;
            if (controller.isButtonDown(Buttons.DPadRight))
                button = button | ControllerButtons.DRIGHT;
            if (controller.isButtonDown(Buttons.Back))
                button = button | ControllerButtons.BACK;
            if (controller.isButtonDown(Buttons.Start))
                button = button | ControllerButtons.START;
            if (controller.isButtonDown(Buttons.LeftShoulder))
                button = button | ControllerButtons.LEFTB;
            if (controller.isButtonDown(Buttons.RightShoulder))
                button = button | ControllerButtons.RIGHTB;
            if (controller.isButtonDown(Buttons.LeftTrigger))
                button = button | ControllerButtons.LEFTT;
            if (controller.isButtonDown(Buttons.RightTrigger))
                button = button | ControllerButtons.RIGHTT;

            ButtonsPressed = button;
            LeftJoy = controller.LeftStick;
            RightJoy = controller.RightStick;
        }

        /// <summary>
        /// Empty input with no buttons pressed and centred sticks, used as the starting point
        /// before packet data is filled in.
        /// </summary>
        public ControllerWrapper()
        {
            ButtonsPressed = 0;
            LeftJoy = Vector2.Zero;
            RightJoy = Vector2.Zero;
        }

        /// <summary>
        /// Built once on first access and cached. Changing ButtonsPressed or the sticks afterwards
        /// does not change the returned state.
        /// </summary>
        public GamePadState GamePadState
        {
            get
            {
                if (!m_GamePadState.HasValue)
                {
                    m_GamePadState = new GamePadState(
                        LeftJoy, RightJoy, 0, 0, GetButtons());
                }
                return m_GamePadState.Value;
            }
        }

        /// <summary>
        /// Reverse of the mapping in the constructor. Both lists must cover the same buttons for
        /// input to round-trip.
        /// </summary>
        private Buttons GetButtons()
        {
            Buttons button = 0;

            if (And(ControllerButtons.LEFTS))
                button = button | Buttons.LeftStick;
            if (And(ControllerButtons.RIGHTS))
                button = button | Buttons.RightStick;
            if (And(ControllerButtons.X))
                button = button | Buttons.X;
            if (And(ControllerButtons.Y))
                button = button | Buttons.Y;
            if (And(ControllerButtons.A))
                button = button | Buttons.A;
            if (And(ControllerButtons.B))
                button = button | Buttons.B;
            if (And(ControllerButtons.DUP))
                button = button | Buttons.DPadUp;
            if (And(ControllerButtons.DDWN))
                button = button | Buttons.DPadDown;
            if (And(ControllerButtons.DLEFT))
                button = button | Buttons.DPadLeft;
            if (And(ControllerButtons.DRIGHT))
                button = button | Buttons.DPadRight;
            if (And(ControllerButtons.BACK))
                button = button | Buttons.Back;
            if (And(ControllerButtons.START))
                button = button | Buttons.Start;
            if (And(ControllerButtons.LEFTB))
                button = button | Buttons.LeftShoulder;
            if (And(ControllerButtons.RIGHTB))
                button = button | Buttons.RightShoulder;
            if (And(ControllerButtons.LEFTT))
                button = button | Buttons.LeftTrigger;
            if (And(ControllerButtons.RIGHTT))
                button = button | Buttons.RightTrigger;

            return button;
        }
        
        /// <summary>
        /// True only when every bit of buttonCheck is set, so a flag made of several bits needs all
        /// of them.
        /// </summary>
        private bool And(ControllerButtons buttonCheck)
        {
            return ((ushort)(ButtonsPressed & buttonCheck)) ==
                (ushort)buttonCheck;
        }
    }
}
