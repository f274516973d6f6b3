#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Pongout.Objects;
using PongoutData;
#endregion

namespace Pongout.Networking.Messages
{
    /// <summary>
    /// Inherits from PosVelItemMessage.
    /// Defines the message relating to the ball: spin and owner.
    /// </summary>
    public class BallInfoMessage : PosVelItemMessage
    {
        /// <summary>
        /// Returns the message type.
        /// </summary>
        public override NetworkMessageType MessageType
        {
            get { return NetworkMessageType.BallInfo; }
        }

        /// <summary>
        /// Gets or sets the id of the player
        /// the ball is owned by. Defaulted to 0.
        /// </summary>
        public byte BallOwner
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the amount of spin.
        /// </summary>
        public double Spin
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor copying from an instance of Ball.
        /// </summary>
        /// <param name="name">The message name.</param>
        /// <param name="b">An instance of the ball to copy.</param>
        public BallInfoMessage(NetworkMessageName name ,Ball b)
            : base(name, b.Position, b.PhysicalInfo.Velocity)
        {
            Spin = b.PhysicalInfo.Spin;
            // The ball's owner must be a NetworkGamer. Its one-byte Id is what identifies the
            // owner in the packet.
            NetworkGamer owner = b.Owner.Gamer as NetworkGamer;
            BallOwner = owner.Id;
            ItemId = b.ObjectId;
        }

        /// <summary>
        /// Constructor with the name.
        /// </summary>
        /// <param name="name">The message name.</param>
        public BallInfoMessage(NetworkMessageName name)
            : base(name)
        {
            Spin = 0.0;
            BallOwner = 0;
        }

        /// <summary>
        /// Writes the packet contents.
        /// </summary>
        /// <param name="writer">The writer used to write this packet.</param>
        public override void WritePacket(PacketWriter writer)
        {
            base.WritePacket(writer);
            
            // Spin is sent as a double, eight bytes, after the position and velocity written by
            // the base class.
            writer.Write(Spin);
            writer.Write(BallOwner);
        }

        /// <summary>
        /// Reads the packet contents.
        /// </summary>
        /// <param name="reader">The reader used to read this packet.</param>
        public override void ReadPacket(PacketReader reader)
        {
            base.ReadPacket(reader);

            Spin = reader.ReadDouble();
            BallOwner = reader.ReadByte();
        }
    }
}
