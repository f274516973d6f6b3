/*
 * Sends a pair of controller snapshots over the network, the current state and then the previous
 * one, each as a 16-bit button mask followed by the left and right joystick vectors. ReadPacket
 * must read the fields in exactly the order WritePacket writes them, or the two states and their
 * fields would be misread.
 */
using System;

using PongoutData;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Pongout.Networking.TagData;

namespace Pongout.Networking.Messages
{
    public class InputWrapperMessage : NetworkMessage
    {
        public override NetworkMessageType MessageType { get { return NetworkMessageType.InputWrapper; } }
        
        public InputWrapper InputWrapper { get; private set; }

        public InputWrapperMessage()
        {

        }

        public InputWrapperMessage(InputWrapper wrapper)
        {
            InputWrapper = wrapper;
        }
        public override void WritePacket(PacketWriter writer)
        {
            InputWrapper wrap = InputWrapper;
            ControllerWrapper cw = wrap.CurrentState;
            // The button flags are cast to 16 bits for the wire, so only their low 16 bits make
            // the trip.
            writer.Write( (UInt16)cw.ButtonsPressed);
            writer.Write(cw.LeftJoy);
            writer.Write(cw.RightJoy);
            cw = wrap.PreviousState;
            writer.Write( (UInt16)cw.ButtonsPressed);
            writer.Write(cw.LeftJoy);
            writer.Write(cw.RightJoy);
        }

        public override void ReadPacket(PacketReader reader)
        {
            // A fresh wrapper is built and assigned only after both states are read, replacing any
            // earlier InputWrapper.
            InputWrapper wrapper = new InputWrapper();
            ControllerWrapper cw = new ControllerWrapper();
            cw.ButtonsPressed = (ControllerButtons)reader.ReadUInt16();
            cw.LeftJoy = reader.ReadVector2();
            cw.RightJoy = reader.ReadVector2();
            wrapper.CurrentState = cw;
            cw = new ControllerWrapper();
            cw.ButtonsPressed = (ControllerButtons)reader.ReadUInt16();
            cw.LeftJoy = reader.ReadVector2();
            cw.RightJoy = reader.ReadVector2();
            wrapper.PreviousState = cw;
            InputWrapper = wrapper;
        }

    }
}
