/*
 * Queues outgoing messages and reads incoming ones through the local gamer of the current XNA
 * network session, and holds the lobby settings for a match. Update first sends everything queued
 * since the last call, then drains all available packets. Each packet starts with two shorts, the
 * message type and the message name, followed by the message's own payload. Incoming item messages
 * go straight to the ball or paddle whose id they name. All other messages stay in the inbox until
 * a caller removes them with RemoveFromInboxMessage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using PongoutData;
using Pongout.Util;
using Pongout.Objects;
using Pongout.Networking.Messages;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Pongout.Networking
{
    public class NetworkManager
    {
        private static NetworkManager _Instance = null;

        private NetworkSessionType _SessionType;
        private int _NumPlayers;
        private Game_Mode mode;
        private int _NumLevels;
        private PacketWriter _Writer;
        private PacketReader _Reader;

        private List<NetworkMessage> _InMessages;
        private List<NetworkMessage> _OutMessages;

        /// <summary>
        /// The instance is created lazily on first access; the getter has no locking.
        /// </summary>
        public static NetworkManager Instance
        {
            get { if (_Instance == null)
                    _Instance = new NetworkManager();
                return _Instance; }
        }

        private NetworkManager()
        {
            _Reader = new PacketReader();
            _Writer = new PacketWriter();
            _InMessages = new List<NetworkMessage>();
            _OutMessages = new List<NetworkMessage>();
            // Both limits start at 4. Nothing in this class enforces them.
            MaxGamers = MaxLocalGamers = 4;

                
        }

        /// <summary>
        /// Only sets the level and player counts; session type and game mode keep whatever values
        /// they already had.
        /// </summary>
        public void SetDefaultQuickMatchSettings()
        {
            NumberOfLevels = 3;
            NumberOfPlayers = 2;
        }

        public NetworkSessionType SessionType
        {
            get { return _SessionType; }
            set { _SessionType = value;}
        }

        public int NumberOfPlayers
        {
            get { return _NumPlayers; }
            set { _NumPlayers = value; }
        }

        public int MaxLocalGamers
        {
            get;
            set;
        }

        public int MaxGamers
        {
            get;
            set;
        }

        public NetworkSession NetworkSession
        {
            get;
            set;
        }

        public Game_Mode GameMode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        public int NumberOfLevels
        {
            get { return _NumLevels; }
            set { _NumLevels = value; }
        }

        public LocalNetworkGamer LocalGamer
        {
            get;
            set;
        }

        /// <summary>
        /// This is the live inbox list, not a copy, so callers that change it change the manager's
        /// own state.
        /// </summary>
        public List<NetworkMessage> ReceivedMessages
        {
            get { return _InMessages; }
        }


        /// <summary>
        /// Nothing goes out until the next Update; messages are written in the order they were
        /// added.
        /// </summary>
        public void AddToSendList(NetworkMessage msg)
        {
            _OutMessages.Add(msg);
        }

        protected void sendMessages()
        {
            foreach (NetworkMessage msg in _OutMessages)
            {
                // The header is the type followed by the name, each as a 16-bit value.
                // readMessages reads the two back in that order to pick the message class.
                _Writer.Write((short)msg.MessageType);
                _Writer.Write((short)msg.MessageName);
                msg.WritePacket(_Writer);
                
                // A null ToList sends to every gamer; otherwise the same packet goes separately to
                // each listed gamer. SendData empties the writer, so the packet is written again
                // for each gamer after the first.
                if (msg.ToList == null) // then send to everyone
                {
                    LocalGamer.SendData(_Writer, msg.SendOptions); // send it out to everyone 
                    DebugLog.WriteEntry("Message Sent", "Type: " + msg.MessageType, "Name: " + msg.MessageName, "To: ALL");
                } // if toList == null
                else //just send to those in toList
                {
                    string gamers = "";

                    foreach (NetworkGamer gamer in msg.ToList)
                    {
                        // The first listed gamer still has the packet written above. Each later
                        // gamer finds the writer emptied by the previous SendData, so the header
                        // and payload are written again.
                        if (_Writer.BaseStream.Length == 0)
                        {
                            _Writer.Write((short)msg.MessageType);
                            _Writer.Write((short)msg.MessageName);
                            msg.WritePacket(_Writer);
                        }
                        LocalGamer.SendData(_Writer, msg.SendOptions, gamer);
                        gamers += gamer.Gamertag + ", ";
                    } //foreach gamer

                    DebugLog.WriteEntry("Message Sent", "Type: " + msg.MessageType.ToString(), "Name: " + msg.MessageName.ToString(), "To: " + gamers);

                } //else send to individual gamers
            }//foreach message

            // Every queued message has been sent by now, so the queue starts empty for the next
            // frame.
            _OutMessages.Clear();

        } // send messages

        protected void readMessages()
        {
            if (LocalGamer == null)
                return; // don't read messages untill local gamer is set

            // Drains every packet waiting this frame, so one Update can add several messages to
            // the inbox.
            while (LocalGamer.IsDataAvailable)
            {
                NetworkGamer sender;

                LocalGamer.ReceiveData(_Reader, out sender);
                // Reads the two shorts written by sendMessages; the payload reader comes after
                // them.
                NetworkMessageType msgType = (NetworkMessageType)_Reader.ReadInt16();
                NetworkMessageName msgName = (NetworkMessageName)_Reader.ReadInt16();

                NetworkMessage msg = null;
                // create the right message type
                switch (msgType)
                {
                    // The classes whose constructors take no name are constructed without msgName.
                    // An unlisted type value throws, which stops the read loop for this frame.
                    case NetworkMessageType.Bool:
                        msg = new BoolNetworkMessage(msgName);
                        break;
                    case NetworkMessageType.TextList:
                        msg = new TextListNetworkMessage(msgName);
                        break;
                    case NetworkMessageType.ItemMessage:
                        msg = new ItemNetworkMessage(msgName);
                        break;
                    case NetworkMessageType.ByteList:
                        msg = new ByteListNetworkMessage(msgName);
                        break;
                    case NetworkMessageType.GameSettings:
                        msg = new GameSettingsMessage();
                        break;
                    case NetworkMessageType.PosVel:
                        msg = new PosVelItemMessage(msgName);
                        break;
                    case NetworkMessageType.BallInfo:
                        msg = new BallInfoMessage(msgName);
                        break;
                    case NetworkMessageType.InputWrapper:
                        msg = new InputWrapperMessage();
                        break;
                    case NetworkMessageType.Time:
                        msg = new TimeMessage(msgName);
                        break;
                    case NetworkMessageType.Int:
                        msg = new IntMessage(msgName);
                        break;
                    case NetworkMessageType.Vector2:
                        msg = new Vector2Message(msgName);
                        break;
                    default:
                        throw new Exception("unknown type");
                } // switch ttype

                if (msg != null)
                {
                    // Owner records the sending gamer before the payload is read, so handlers can
                    // tell where the message came from.
                    msg.Owner = sender;   
                    msg.ReadPacket(_Reader);
                    DebugLog.WriteEntry("Message Recived", "Type: " + msg.MessageType.ToString(), "Name: " + msg.MessageName.ToString(), "From: " + sender.Gamertag);   
                    
                    // Item messages skip the inbox entirely. If no object has the given id, the
                    // message is dropped without a trace beyond the debug log entry.
                    if (msg is ItemNetworkMessage)
                    {

                        ItemNetworkMessage iMsg = msg as ItemNetworkMessage;
                        BaseObject target = Pongout.Instance.GameWorld.getObjectById(iMsg.ItemId);

                        if (target != null)
                            passToObject(iMsg, target);
                    }
                    else
                     _InMessages.Add(msg);
                } // if msg != null
                else
                  DebugLog.WriteEntry("Message Recived from " + sender.Gamertag +  
                      " but no matching message type was found");

               
            } // while
        } // readMessages

        /// <summary>
        /// Only balls and paddles receive item messages; an object of any other kind ignores them.
        /// </summary>
        private void passToObject(ItemNetworkMessage msg, BaseObject obj)
        {
            Ball b = obj as Ball;
            if (b != null)
            {
                b.HandleNetworkMessage(msg);
                return;
            }

            Paddle p = obj as Paddle;
            if (p != null)
            {
                p.HandleNetworkMessage(msg);
            }

        }

        #region Get Received Messages
        /// <summary>
        /// Each query returns a new list, so the caller can remove matches from the inbox while
        /// iterating the result.
        /// </summary>
        public List<NetworkMessage> getMessagesByName(NetworkMessageName name)
        {
            List<NetworkMessage> msgs = new List<NetworkMessage>();
            foreach (NetworkMessage msg in _InMessages)
            {
                if (msg.MessageName == name)
                    msgs.Add(msg);
            }
            return msgs;
        }

        /// <summary>
        /// Works like the name and type queries but with any caller-supplied test; the predicate
        /// runs once per inbox message.
        /// </summary>
        public List<NetworkMessage> GetFrom(Predicate<NetworkMessage> match)
        {
            List<NetworkMessage> msgs = new List<NetworkMessage>();
            foreach (NetworkMessage msg in _InMessages)
            {
                if (match(msg))
                    msgs.Add(msg);
            }
            return msgs;
        }

        public List<NetworkMessage> getMessagesByType(NetworkMessageType type)
        {
            List<NetworkMessage> msgs = new List<NetworkMessage>();
            foreach (NetworkMessage msg in _InMessages)
            {
                if (msg.MessageType == type)
                    msgs.Add(msg);
            }
            return msgs;
        }
        #endregion

        /// <summary>
        /// Messages are never removed automatically; a consumer must call this or the message is
        /// returned again by every later query.
        /// </summary>
        public void RemoveFromInboxMessage(NetworkMessage message)
        {
            _InMessages.Remove(message);
        }

        /// <summary>
        /// Sending before reading means messages queued this frame leave before new packets are
        /// taken in.
        /// </summary>
        public void Update(GameTime time)
        {
            sendMessages();
            readMessages();
        }

        public bool IsNetworked
        {
            get;
            set;
        }
    }
}
