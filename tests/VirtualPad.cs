using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Pongout.Tests
{
    /// <summary>
    /// A game controller attached to SDL as a virtual joystick with a controller mapping, so that
    /// MonoGame's GamePad reads it like a real pad (the machines have none). Use on the game's thread.
    /// </summary>
    sealed class VirtualPad
    {
        const string SDL = "libSDL2-2.0.so.0";
        const int ControllerType = 1;
        // Button numbers of the mapping below, in this order.
        static readonly Buttons[] buttons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };
        const string mapping = ",Virtual Pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8," +
            "leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14," +
            "leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,";

        [StructLayout(LayoutKind.Sequential)]
        struct JoystickGuid
        {
            public long Low, High;
        }

        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport(SDL)] static extern JoystickGuid SDL_JoystickGetDeviceGUID(int deviceIndex);
        [DllImport(SDL)] static extern void SDL_JoystickGetGUIDString(JoystickGuid guid, byte[] text, int length);
        [DllImport(SDL)] static extern int SDL_GameControllerAddMapping(string mapping);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        static readonly List<VirtualPad> attached = new List<VirtualPad>();
        readonly IntPtr joystick;

        /// <summary>
        /// The pad that reads as this player's, attached the first time a test asks for it (only
        /// these pads are attached, in player order).
        /// </summary>
        public static VirtualPad Of(PlayerIndex player)
        {
            while (attached.Count <= (int)player)
                attached.Add(new VirtualPad());
            return attached[(int)player];
        }

        VirtualPad()
        {
            int device = SDL_JoystickAttachVirtual(ControllerType, 6, buttons.Length, 0);
            byte[] guid = new byte[33];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(device), guid, guid.Length);
            SDL_GameControllerAddMapping(Encoding.ASCII.GetString(guid, 0, 32) + mapping);
            joystick = SDL_JoystickOpen(device);
            GameThread.Frame();
        }

        /// <summary>Holds a button down, or lets it go.</summary>
        public void Hold(Buttons button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, Array.IndexOf(buttons, button), (byte)(down ? 1 : 0));
        }

        /// <summary>Presses and releases a button over two frames.</summary>
        public void Press(Buttons button)
        {
            Hold(button, true);
            GameThread.Frame();
            Hold(button, false);
            GameThread.Frame();
        }

        /// <summary>Tilts the left stick (x right, y up, each -1 to 1).</summary>
        public void LeftStick(Vector2 tilt)
        {
            SDL_JoystickSetVirtualAxis(joystick, 0, (short)(tilt.X * short.MaxValue));
            SDL_JoystickSetVirtualAxis(joystick, 1, (short)(-tilt.Y * short.MaxValue));
        }
    }
}
