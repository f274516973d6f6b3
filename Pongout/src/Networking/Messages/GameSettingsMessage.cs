/*
 * Serializes the match setup into a network packet and rebuilds it when the packet arrives.
 * WritePacket and ReadPacket must keep the same field order. First come two mode shorts, the
 * duration, ball speed and spin percents, and the player count. Then come a level count with one
 * LevelManager index per level, and a player count with a gamer id, box corner and spot number per
 * player. Levels travel as indices, so both peers need LevelManager to list the same levels in the
 * same order. Gamers are resolved through the current NetworkSession.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Net;
using Pongout.Screens;
using PongoutData;
using Pongout.Util;
using Microsoft.Xna.Framework;
using Pongout.World;
#endregion

namespace Pongout.Networking.Messages
{
    class GameSettingsMessage : NetworkMessage
    {
        public override NetworkMessageType MessageType
        {
            get { return NetworkMessageType.GameSettings; }
        }

        public GameSettingsMessage(GameSettings settings)
            : base(NetworkMessageName.None)
        {
            GameSettings = settings;
        }

        /// <summary>
        /// Leaves GameSettings null until ReadPacket fills it, and WritePacket on such an instance
        /// throws.
        /// </summary>
        public GameSettingsMessage()
            : base(NetworkMessageName.None)
        {
           
        }


        public override void WritePacket(PacketWriter writer)
        {
            // The check comes before any write, so nothing is put in the packet when there are no
            // settings.
            if (GameSettings == null)
            {
                throw new NullReferenceException();
            }

            GameSettings gameSettings = GameSettings;

            LevelManager levMan = LevelManager.Instance;
            NetworkSession networkSession = NetworkManager.Instance.NetworkSession;

            // Write the game settings to the packet.
            writer.Write((short)gameSettings.GameMode);
            writer.Write((short)gameSettings.PlayerMode);
            writer.Write(gameSettings.GameDurration);
            writer.Write(gameSettings.BallSpeedPercent);
            writer.Write(gameSettings.BallSpinPercent);
            writer.Write(gameSettings.NumberOfPlayers);
            // The count tells the reader how many level indices follow.
            writer.Write(gameSettings.LevelFiles.Count);
          
            //Write Level File Information
            int index;
            foreach(Level l in gameSettings.LevelFiles)
            {
                // Only the index crosses the wire, and the receiver maps it back with
                // LevelManager.GetLevel.
                index = levMan.LevelIndex(l);
                writer.Write(index);
            }

            //Write Player Info
            
            int numberOfPlayers = (int)MathHelper.Min(gameSettings.NumberOfPlayers,
                networkSession.AllGamers.Count);

            // Only as many players as both the settings and the session hold are sent. For
            // example, settings of 4 with 3 gamers in the session send 3. Fewer than two aborts
            // the write.
            if (numberOfPlayers < 2)
            {
                throw new System.IO.InvalidDataException();
            }

            writer.Write(numberOfPlayers);
            for (int i = 0; i < numberOfPlayers; i++)
            {
                // Spots are taken in array order, so the first entries of PlayerInfos must be the
                // players who take part, each with a NetworkGamer in gamer.
                Spot p = gameSettings.PlayerInfos[i];
                NetworkGamer player = p.gamer as NetworkGamer;

                // The id is written as a byte, which ReadPacket reads back with ReadByte.
                writer.Write(player.Id);
                writer.Write(p.boxTopLeft);
                writer.Write(p.SpotNumber);
            }
        }

        /// <summary>
        /// Builds a fresh GameSettings and assigns it to the property only at the end, so an
        /// exception partway leaves the previous value in place.
        /// </summary>
        public override void ReadPacket(PacketReader reader)
        {
            GameSettings gameSettings = new GameSettings();
            LevelManager levMan = LevelManager.Instance;
            NetworkSession networkSession = NetworkManager.Instance.NetworkSession;

            // Read the game settings.
            gameSettings.GameMode = (Game_Mode)reader.ReadInt16();
            gameSettings.PlayerMode = (Game_Mode)reader.ReadInt16();
            // Each read must match the type that WritePacket wrote for the same field, or every
            // later field is misaligned.
            gameSettings.GameDurration = reader.ReadInt32();
            gameSettings.BallSpeedPercent = reader.ReadSingle();
            gameSettings.BallSpinPercent = reader.ReadSingle();
            gameSettings.NumberOfPlayers = reader.ReadInt32();
            
            // Read the level file info
            List<Level> levels = new List<Level>();
            int i;
            int levelCount = reader.ReadInt32();
            // Rejects counts that are negative or that need more 4-byte indices than remain in the
            // packet. With 20 bytes left, at most 5 levels are accepted.
            if (levelCount < 0 || levelCount > (reader.Length - reader.Position) / sizeof(int))
            {
                throw new System.IO.InvalidDataException();
            }
            int levIndex;
            Level level;
            for (i = 0; i < levelCount; i++)
            {
                levIndex = reader.ReadInt32();
                level = levMan.GetLevel(levIndex);
                levels.Add(level);
            }
            gameSettings.LevelFiles = levels;

            // Read the player data.
            int playerCount = reader.ReadInt32();
            Spot[] info = new Spot[4];
            // The fixed spot array caps the count at four players.
            if (playerCount < 0 || playerCount > info.Length)
            {
                throw new System.IO.InvalidDataException();
            }

            for (i = 0; i < playerCount; i++)
            {
                Spot spot = new Spot();

                // A gamer id that is not in this session makes the whole packet invalid.
                NetworkGamer player = networkSession.FindGamerById(reader.ReadByte());
                if (player == null)
                {
                    throw new System.IO.InvalidDataException();
                }

                spot.gamer = player;
                spot.boxTopLeft = reader.ReadVector2();
                spot.SpotNumber = reader.ReadInt32();
                NetworkGamer n = (NetworkGamer)spot.gamer;
                // Local gamers get a human Controler bound to their signed-in controller, and
                // remote ones are marked as networked.
                if (n.IsLocal)
                {
                    spot.choice = Player_Choice.Humman;
                    LocalNetworkGamer localPlayer = (LocalNetworkGamer)n;
                    spot.control = new global::Pongout.Input.Controler(localPlayer.SignedInGamer.PlayerIndex);
                }
                else
                {
                    spot.choice = Player_Choice.Networked;
                }
                // The loop position replaces the spot number read from the packet, so spots are
                // numbered from 0 upward in packet order.
                spot.SpotNumber = i;
                info[i] = spot;
                gameSettings.PlayerInfos = info;

            }
            // The remaining slots up to four become empty spots, so PlayerInfos ends with four
            // entries. With two players, slots 2 and 3 get Player_Choice.None.
            for (int j = playerCount; j < 4; j++)
            {
                Spot spot = new Spot();
                spot.SpotNumber = j;
                spot.choice = Player_Choice.None;
                info[j] = spot;
            }

            gameSettings.PlayerInfos = info;

            GameSettings = gameSettings;
        }

        /// <summary>
        /// Set only by the settings constructor or by ReadPacket.
        /// </summary>
        public GameSettings GameSettings
        {
            get;
            private set;
        }
    }
}
