#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework.Net;
using PongoutData;
#endregion

namespace Pongout.Networking
{
    /// <summary>
    /// Base of every message that NetworkManager sends and receives. The manager writes and reads
    /// the header (MessageType, then MessageName) itself, so a message writes and reads only its
    /// own body.
    /// </summary>
    public abstract class NetworkMessage
    {
        #region Initialization

        /// <summary>
        /// A message made without a name carries NetworkMessageName.None.
        /// </summary>
        protected NetworkMessage()
        {
        }

        protected NetworkMessage(NetworkMessageName messageName)
        {
            MessageName = messageName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// What the message is about; sent in the header, so the receiver rebuilds the message
        /// with the same name.
        /// </summary>
        public NetworkMessageName MessageName
        {
            get;
            private set;
        }

        /// <summary>
        /// The kind of body, from which the receiver picks the class to rebuild the message as.
        /// </summary>
        public abstract NetworkMessageType MessageType
        {
            get;
        }

        /// <summary>
        /// The gamer who sent the message, set by NetworkManager when the message is received.
        /// </summary>
        public NetworkGamer Owner
        {
            get;
            set;
        }

        /// <summary>
        /// The gamers the message goes to; null sends it to everyone.
        /// </summary>
        public List<NetworkGamer> ToList
        {
            get;
            set;
        }

        /// <summary>
        /// Every message must arrive, and in the order it was sent.
        /// </summary>
        public SendDataOptions SendOptions
        {
            get { return SendDataOptions.ReliableInOrder; }
        }

        #endregion

        #region Packet

        /// <summary>
        /// Writes the body of the message to the packet.
        /// </summary>
        /// <param name="writer">The PacketWriter to write to</param>
        public abstract void WritePacket(PacketWriter writer);

        /// <summary>
        /// Reads the body of the message from the packet, in the order WritePacket wrote it.
        /// </summary>
        /// <param name="reader">The PacketReader to read from</param>
        public abstract void ReadPacket(PacketReader reader);

        #endregion
    }
}
