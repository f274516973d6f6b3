#region Using Statements
using Microsoft.Xna.Framework.Net;
using PongoutData;

#endregion

namespace Pongout.Networking.Messages
{
    /// <summary>
    /// The base class for all messages relating to an item.
    /// Includes the name attribute, id, and the parsing of
    /// each for writing/reading the packet
    /// </summary>
    public class ItemNetworkMessage :NetworkMessage
    {
        /// <summary>
        /// Gets or sets the id of this item.
        /// </summary>
        public int ItemId
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the message type.
        /// </summary>
        public override NetworkMessageType MessageType
        {
            get { return NetworkMessageType.ItemMessage; }
        }

        /// <summary>
        /// Basic constructor with message name.
        /// </summary>
        /// <param name="name">The Message name</param>
        public ItemNetworkMessage(NetworkMessageName name)
            : base(name)
        {

        }

        /// <summary>
        /// Writes the packet contents.
        /// </summary>
        /// <param name="writer">The writer used to write this packet.</param>
        public override void WritePacket(PacketWriter writer)
        {
            writer.Write(ItemId);
        }

        /// <summary>
        /// Reads the packet contents.
        /// </summary>
        /// <param name="reader">The reader used to read this packet.</param>
        public override void ReadPacket(PacketReader reader)
        {
            ItemId = reader.ReadInt32();
        }
    }
}
