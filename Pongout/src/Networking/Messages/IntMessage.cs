using System.Linq;
using Microsoft.Xna.Framework.Net;
using PongoutData;

namespace Pongout.Networking.Messages
{
    class IntMessage : NetworkMessage
    {
        public int Value { get; set; }

        /// <summary>
        /// Gets the variety of the message
        /// </summary>
        public override NetworkMessageType MessageType
        {
            get { return NetworkMessageType.Int; }
        }

        public IntMessage(NetworkMessageName name)
            : base(name)
        {
            // With no value given, the message carries 0.
            this.Value = 0;
        }

        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="name">The name of the message</param>
        /// <param name="val">The value the message should have</param>
        public IntMessage(NetworkMessageName name, int val)
            : base(name)
        {
            this.Value = val;
        }

        /// <summary>
        /// Writes the message to the packet
        /// </summary>
        /// <param name="writer">The PacketWriter to write to</param>
        public override void WritePacket(PacketWriter writer)
        {
            // WritePacket and ReadPacket must stay matched: exactly one 32-bit int is written and
            // read, with no other fields.
            writer.Write(Value);
        }

        /// <summary>
        /// Reads the message from the packet
        /// </summary>
        /// <param name="reader">The PacketReader to read from</param>
        public override void ReadPacket(PacketReader reader)
        {
            this.Value = reader.ReadInt32();
        }
    }
}
