using System;
using Microsoft.Xna.Framework.Net;
using PongoutData;

namespace Pongout.Networking.Messages
{
    class TimeMessage : NetworkMessage
    {
        public TimeSpan Value { get; set; }

        /// <summary>
        /// Gets the variety of the message
        /// </summary>
        public override NetworkMessageType MessageType
        {
            get { return NetworkMessageType.Time; }
        }

        public TimeMessage(NetworkMessageName name)
            : base(name)
        {
            // With no value given, the message carries a zero time.
            this.Value = TimeSpan.Zero;
        }

        /// <summary>
        /// Writes the message to the packet
        /// </summary>
        /// <param name="writer">The PacketWriter to write to</param>
        public override void WritePacket(PacketWriter writer)
        {
            // The time goes as its count of ticks, one 64-bit int.
            writer.Write(Value.Ticks);
        }

        /// <summary>
        /// Reads the message from the packet
        /// </summary>
        /// <param name="reader">The PacketReader to read from</param>
        public override void ReadPacket(PacketReader reader)
        {
            this.Value = TimeSpan.FromTicks(reader.ReadInt64());
        }
    }
}
