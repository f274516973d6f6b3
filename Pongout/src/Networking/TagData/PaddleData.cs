#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Pongout.Networking.Messages;
using PongoutData;
#endregion

namespace Pongout.Networking.TagData
{
    /// <summary>
    /// Keeps a gamer's paddle in step across consoles. The console the gamer plays on sends the
    /// paddle's position every SEND_INTERVAL seconds; the others take the latest position received.
    /// </summary>
    public class PaddleData
    {
        /// <summary>
        /// Seconds between two sends of a paddle's position.
        /// </summary>
        const float SEND_INTERVAL = 0.25f;

        PlayerTag tag;

        /// <summary>
        /// The paddle's position: the one to send, or the one received.
        /// </summary>
        public Vector2? Location { get; set; }

        /// <summary>
        /// Seconds since the position was last sent.
        /// </summary>
        public float ElapsedTime { get; set; }

        public bool IsTimeToSend
        {
            get { return ElapsedTime >= SEND_INTERVAL; }
        }

        /// <summary>
        /// Constructor for the paddle data of the gamer the tag belongs to.
        /// </summary>
        public PaddleData(PlayerTag tag)
        {
            this.tag = tag;
        }

        /// <summary>
        /// Queues the Location to every console as a PaddleSync message.
        /// </summary>
        public void Send()
        {
            NetworkManager.Instance.AddToSendList(new Vector2Message(NetworkMessageName.PaddleSync, Location.Value));
        }

        /// <summary>
        /// Takes the latest position this gamer's console sent, if any arrived this frame; otherwise
        /// Location is left as it is.
        /// </summary>
        public void AttemptRetrieve()
        {
            List<NetworkMessage> messages = NetworkManager.Instance.GetFrom(delegate(NetworkMessage message)
            {
                return message.MessageName == NetworkMessageName.PaddleSync
                    && message.Owner == tag.NetworkGamer;
            });

            foreach (Vector2Message message in messages)
            {
                Location = message.Value;
                NetworkManager.Instance.RemoveFromInboxMessage(message);
            }
        }
    }
}
