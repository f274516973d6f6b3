using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using PongoutData;

namespace Pongout.Networking.Messages
{
    class Vector2Message : NetworkMessage
    {
        public Vector2 Value { get; set; }

        /// <summary>
        /// Gets the variety of the message
        /// </summary>
        public override NetworkMessageType MessageType
        {
            get { return NetworkMessageType.Vector2; }
        }

        public Vector2Message(NetworkMessageName name)
            : base(name)
        {
            // With no value given, the message carries Vector2.Zero.
            this.Value = Vector2.Zero;
        }

        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="name">The name of the message</param>
        /// <param name="val">The value the message should have</param>
        public Vector2Message(NetworkMessageName name, Vector2 val)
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
            writer.Write(Value);
        }

        /// <summary>
        /// Reads the message from the packet
        /// </summary>
        /// <param name="reader">The PacketReader to read from</param>
        public override void ReadPacket(PacketReader reader)
        {
            this.Value = reader.ReadVector2();
        }
    }
}
