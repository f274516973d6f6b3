/*
 * Serializes a list of bytes as a 32-bit count followed by one byte per item, and reads the same
 * layout back. ReadPacket adds what it reads to the current list rather than replacing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PongoutData;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace Pongout.Networking.Messages
{
    class ByteListNetworkMessage:NetworkMessage
    {

        private List<byte> _Value;
        public List<byte> ByteList { get { return _Value; } set { _Value = value; } }
        public override NetworkMessageType MessageType { get { return NetworkMessageType.ByteList; } }

        public ByteListNetworkMessage(NetworkMessageName msgName)
            : base(msgName)
        {
            _Value = new List<byte>();
        }

        public override void WritePacket(PacketWriter writer)
        {
            writer.Write(_Value.Count);
            foreach (byte b in _Value)
            {
                writer.Write(b);
            }
        }

        public override void ReadPacket(PacketReader reader)
        {
            int numItems = reader.ReadInt32();
            // Each item takes one byte, so a count that is negative or larger than the bytes left
            // in the packet cannot be valid and is rejected before any byte is read.
            if (numItems < 0 || numItems > reader.Length - reader.Position)
            {
                throw new EndOfStreamException();
            }
            for (int i = 0; i < numItems; i++)
            {
                byte msg = reader.ReadByte();
                _Value.Add(msg);
            }
        }
    }
}
