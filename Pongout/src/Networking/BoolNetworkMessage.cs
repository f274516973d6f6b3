/*
 * Carries one boolean under a message name. Its packet body is that single bool, written after the
 * type and name header that NetworkManager adds.
 */
using Microsoft.Xna.Framework.Net;
using PongoutData;

namespace Pongout.Networking
{
    class BoolNetworkMessage : NetworkMessage
    {
        private bool _Value;

        public bool Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public BoolNetworkMessage(NetworkMessageName messageName, bool val)
            : base(messageName)
        {
            _Value = val;
        }

        /// <summary>
        /// Used on the receiving side, where the value starts false and is filled in afterwards by
        /// ReadPacket.
        /// </summary>
        public BoolNetworkMessage(NetworkMessageName messageName)
            : base(messageName)
        {
        }

        private BoolNetworkMessage(bool val)
        {
        }

        public override NetworkMessageType MessageType
        {
            get { return NetworkMessageType.Bool; }
        }

        public override void WritePacket(PacketWriter writer)
        {
            writer.Write(_Value);
        }

        public override void ReadPacket(PacketReader reader)
        {
            _Value = reader.ReadBoolean();
        }
    }
}
