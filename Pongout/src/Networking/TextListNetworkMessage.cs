/*
 * Serializes a list of strings as a 32-bit count, then for each string its character count
 * followed by the string itself, and reads that layout back into the list. On reading, the extra
 * count only serves as a bounds check; the text comes from the writer's own length-prefixed string
 * encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PongoutData;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace Pongout.Networking
{
    public class TextListNetworkMessage : NetworkMessage
    {

        private List<string> _Value;
        public List<string> MessageList { get { return _Value; } set { _Value = value; } }
        public override NetworkMessageType MessageType { get { return NetworkMessageType.TextList; } }

        public TextListNetworkMessage(NetworkMessageName msgName):base(msgName)
        {
            _Value = new List<string>();
        }
        
        public override void WritePacket(PacketWriter writer)
        {
            writer.Write(_Value.Count);
            foreach (string s in _Value)
            {
                writer.Write(s.Length);
                writer.Write(s);
            }
        }

        public override void ReadPacket(PacketReader reader)
        {
            int numItems = reader.ReadInt32();
            // A count that is negative or larger than the bytes left cannot be met, so it is
            // rejected before the loop starts.
            if (numItems < 0 || numItems > reader.Length - reader.Position)
            {
                throw new EndOfStreamException();
            }
            for (int i = 0; i < numItems; i++)
            {
                int len = reader.ReadInt32();
                // Each length is checked against the bytes still unread before the string is read.
                if (len < 0 || len > reader.Length - reader.Position)
                {
                    throw new EndOfStreamException();
                }
                // Read as the writer's own string write wrote it, with its length prefix.
                string msg = reader.ReadString();
                // Strings are appended, so any entries already in the list are kept.
                _Value.Add(msg);
            }
        }
    }
}
