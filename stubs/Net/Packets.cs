// Stand-in for XNA 3.1 Microsoft.Xna.Framework.Net packet classes (a game's network service), which
// MonoGame lacks: PacketWriter and PacketReader hand on to System.IO's BinaryWriter and BinaryReader
// over a MemoryStream, plus the Vector2 the game writes.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Writes one outgoing packet; LocalNetworkGamer.SendData takes the bytes and empties it.
    /// </summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        public void Write(Vector2 value)
        {
            Write(value.X);
            Write(value.Y);
        }

        /// <summary>
        /// Returns the bytes written so far and empties the writer for the next packet.
        /// </summary>
        internal byte[] TakePacket()
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] packet = stream.ToArray();
            stream.SetLength(0);
            return packet;
        }
    }

    /// <summary>
    /// Reads one incoming packet; LocalNetworkGamer.ReceiveData fills it.
    /// </summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// Size of the packet in bytes.
        /// </summary>
        public int Length
        {
            get { return (int)BaseStream.Length; }
        }

        /// <summary>
        /// Bytes of the packet read so far.
        /// </summary>
        public int Position
        {
            get { return (int)BaseStream.Position; }
        }

        public Vector2 ReadVector2()
        {
            float x = ReadSingle();
            return new Vector2(x, ReadSingle());
        }

        /// <summary>
        /// Replaces the contents with the given packet, to be read from its start.
        /// </summary>
        internal void Fill(byte[] packet)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(packet, 0, packet.Length);
            stream.Position = 0;
        }
    }
}
