// Stand-in for XNA 3.1 Microsoft.Xna.Framework.Net gamers (a game's network service), which MonoGame
// lacks: every gamer of a session is one of this process's signed-in profiles, and packets pass between
// them in memory (loopback), in the order they were sent.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// How a packet is to be sent. Packets here always arrive, and in order.
    /// </summary>
    [Flags]
    public enum SendDataOptions
    {
        None = 0,
        Reliable = 1,
        InOrder = 2,
        ReliableInOrder = Reliable | InOrder,
    }

    /// <summary>
    /// A gamer in a network session.
    /// </summary>
    public abstract class NetworkGamer : Gamer
    {
        protected readonly NetworkSession session;

        internal NetworkGamer(NetworkSession session, byte id, string gamertag)
            : base(gamertag)
        {
            this.session = session;
            Id = id;
        }

        /// <summary>
        /// Identifies the gamer within its session.
        /// </summary>
        public byte Id { get; private set; }

        public bool IsLocal
        {
            get { return this is LocalNetworkGamer; }
        }

        public bool IsHost
        {
            get { return this == session.Host; }
        }

        public bool IsReady { get; protected set; }

        /// <summary>
        /// Every gamer is in this process, so a packet's round trip takes no time.
        /// </summary>
        public TimeSpan RoundtripTime
        {
            get { return TimeSpan.Zero; }
        }

        /// <summary>
        /// There is no voice chat here: no gamer has a headset, talks or is muted.
        /// </summary>
        public bool HasVoice
        {
            get { return false; }
        }

        public bool IsTalking
        {
            get { return false; }
        }

        public bool IsMutedByLocalUser
        {
            get { return false; }
        }
    }

    /// <summary>
    /// A gamer of the session who plays on this machine, as one of its signed-in profiles.
    /// </summary>
    public sealed class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<KeyValuePair<NetworkGamer, byte[]>> inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, byte id, SignedInGamer signedInGamer)
            : base(session, id, signedInGamer.Gamertag)
        {
            SignedInGamer = signedInGamer;
        }

        public SignedInGamer SignedInGamer { get; private set; }

        public new bool IsReady
        {
            get { return base.IsReady; }
            set { base.IsReady = value; }
        }

        /// <summary>
        /// Whether a packet is waiting to be read by ReceiveData.
        /// </summary>
        public bool IsDataAvailable
        {
            get { return inbox.Count > 0; }
        }

        /// <summary>
        /// Sends the packet to every gamer in the session, this one included, and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            byte[] packet = data.TakePacket();
            foreach (LocalNetworkGamer gamer in session.LocalGamers)
            {
                gamer.inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, packet));
            }
        }

        /// <summary>
        /// Sends the packet to one gamer of the session and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            ((LocalNetworkGamer)recipient).inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, data.TakePacket()));
        }

        /// <summary>
        /// Puts the oldest waiting packet into the reader and returns its size in bytes.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet = inbox.Dequeue();
            sender = packet.Key;
            data.Fill(packet.Value);
            return packet.Value.Length;
        }
    }
}
