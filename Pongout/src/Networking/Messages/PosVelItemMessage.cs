#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using PongoutData;

#endregion

namespace Pongout.Networking.Messages
{
    /// <summary>
    /// Adds position and then velocity after the item Id. Read and write must stay in this order.
    /// </summary>
    public class PosVelItemMessage :ItemNetworkMessage
    {
        /// <summary>
        /// Gets or sets the velocity being sent in the packet.
        /// </summary>
        public Vector2 Velocity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the position being sent in the packet.
        /// </summary>
        public Vector2 Position
        {
            get;
            set;
        }

        /// <summary>
        /// Default constructor with name.
        /// </summary>
        /// <param name="name">The NetworkMessageName.</param>
        public PosVelItemMessage(NetworkMessageName name)
            : base(name)
        {
            Position = Vector2.Zero;
            Velocity = Vector2.Zero;
        }

        /// <summary>
        /// Constructor with name, position, and velocity.
        /// </summary>
        /// <param name="name">The NetworkMessageName.</param>
        /// <param name="pos">The position.</param>
        /// <param name="vel">The velocity.</param>
        public PosVelItemMessage(NetworkMessageName name, Vector2 pos, Vector2 vel)
            : base(name)
        {
            Position = pos;
            Velocity = vel;
        }

        /// <summary>
        /// Returns the message type.
        /// </summary>
        public override NetworkMessageType MessageType
        {
            get { return NetworkMessageType.PosVel; }
        }

        /// <summary>
        /// Writes the packet contents.
        /// </summary>
        /// <param name="writer">The writer used to write this packet.</param>
        public override void WritePacket(PacketWriter writer)
        {
            base.WritePacket(writer);

            writer.Write(Position);
            writer.Write(Velocity);
        }

        /// <summary>
        /// Reads the packet contents.
        /// </summary>
        /// <param name="reader">The reader used to read this packet.</param>
        public override void ReadPacket(PacketReader reader)
        {
            base.ReadPacket(reader);

            Position = reader.ReadVector2();
            Velocity = reader.ReadVector2();
        }
    }
}
