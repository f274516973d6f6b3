/*
 * Drives online play on one machine, where the session's gamers are profiles signed in locally.
 * Each test runs inside Online, which clears the signed-in profiles and starts from a fresh main
 * menu. Afterwards Online puts back the profiles and NetworkManager's session and local gamer,
 * removes any NetworkSessionComponent and shows the menu again. Flow tests press keys and the pad
 * through session creation, lobby and gameplay, waiting with Until for each screen. Message tests
 * build a two-gamer session with Session, pass a message through NetworkManager with RoundTrip,
 * and compare the type, name, owner and serialized bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Pongout.Networking;
using Pongout.Networking.Messages;
using Pongout.Networking.TagData;
using Pongout.Objects;
using Pongout.Screens;
using Pongout.Util;
using Pongout.World;
using PongoutData;
using Xunit;

namespace Pongout.Tests
{
    /// <summary>
    /// Networked play (J20): the session's gamers are the profiles signed in on this machine.
    /// </summary>
    public class NetworkTests
    {
        /// <summary>
        /// The player whose pad the tests drive. Session signs this player in as host, and the
        /// test's paddle is found by this index.
        /// </summary>
        const PlayerIndex padIndex = PlayerIndex.One;
        /// <summary>
        /// Static, and reassigned at the start of every Online run.
        /// </summary>
        static VirtualPad pad;

        [Fact]
        public void PlayOnlineHostsTwoLocalGamersInANetworkedMatchAndQuitsToTheMenu()
        {
            Online(game =>
            {
                Press(Keys.Down, Keys.Enter);                   // Play Online: Player1 signs in
                Until<CreateOrFindSessionScreen>();
                // A second profile joins before the session is created, so the lobby lists two
                // local gamers.
                SecondPlayerSignsIn();
                Press(Keys.Down, Keys.Enter, Keys.Enter, Keys.Enter, Keys.Enter,  // Create, 2 Players, Point, Next
                      Keys.Enter, Keys.Enter, Keys.Right, Keys.Right, Keys.Enter); // add a map, Play
                Until<LobbyScreen>();
                NetworkSession session = NetworkManager.Instance.NetworkSession;
                // The host, Player1, comes first, then the second profile's gamertag.
                Assert.Equal(new[] { "Player1", Gamer.SignedInGamers[1].Gamertag }, session.AllGamers.Select(g => g.Gamertag));

                Press(Keys.Enter);                              // both gamers ready: the host starts
                Until<GameplayScreen>();
                GameThread.Frames(300);                         // fade-in, the start handshake, Ready-Set-Go
                // Paddles are owned in the same order as the session's gamers.
                Assert.Equal(session.AllGamers.Cast<Gamer>(), game.GameWorld.Paddles.Select(p => p.Owner.Gamer));
                // The paddle of the local gamer on padIndex, the one the test's pad steers.
                Paddle mine = game.GameWorld.Paddles.Single(p => p.Owner.Gamer == session.LocalGamers.Single(g => g.SignedInGamer.PlayerIndex == padIndex));
                Vector2 at = mine.Position;
                // Twenty frames of stick up must lower the paddle's Y. After that, A launches only
                // this player's ball, and every other ball keeps zero velocity.
                pad.LeftStick(new Vector2(0, 1));
                GameThread.Frames(20);
                pad.LeftStick(Vector2.Zero);
                pad.Press(Buttons.A);                           // releases the held ball
                GameThread.Frames(5);
                Assert.True(mine.Position.Y < at.Y);
                Assert.Contains(game.GameWorld.Balls, b => b.Owner == mine.Owner && b.PhysicalInfo.Velocity != Vector2.Zero);
                Assert.DoesNotContain(game.GameWorld.Balls, b => b.Owner != mine.Owner && b.PhysicalInfo.Velocity != Vector2.Zero);

                Press(Keys.Escape, Keys.Down, Keys.Enter, Keys.Enter);   // pause, Quit, confirm
                Until<MainMenuScreen>();
                GameThread.Frame();
                Assert.False(NetworkManager.Instance.IsNetworked);
            });
        }

        [Fact]
        public void FindSessionReportsThatNoSessionWasFoundAndQuickMatchTakesItsDefaults()
        {
            Online(game =>
            {
                Press(Keys.Down, Keys.Enter);                   // Play Online
                Until<CreateOrFindSessionScreen>();
                Press(Keys.Down, Keys.Down, Keys.Enter);        // Find Session
                // Two frames later the top screen must be a message box reporting that no session
                // was found.
                GameThread.Frames(2);
                Assert.Equal("No sessions found", Message(GameThread.Top));
                Press(Keys.Enter);

                // Zeroed so the check after QuickMatch shows that QuickMatch set it back to 3.
                NetworkManager.Instance.NumberOfLevels = 0;
                Press(Keys.Up, Keys.Up, Keys.Enter);            // QuickMatch: none found either
                Until<CreateOrFindSessionScreen>();
                Assert.Equal(3, NetworkManager.Instance.NumberOfLevels);
                Press(Keys.Escape);
                Until<MainMenuScreen>();
            });
        }

        [Fact]
        public void TheLobbyLeavesForTheMenuOnCancelSeatsItsGamersAndStartsWhenTheHostForcesIt()
        {
            Online(game =>
            {
                NetworkSession session = Lobby(Settings(2));
                Press(Keys.Escape);                             // neither gamer is ready: they leave
                Until<MainMenuScreen>();
                // Leaving the lobby disposes the session and removes its component from the game.
                Assert.True(session.IsDisposed);
                Assert.Empty(game.Components.OfType<NetworkSessionComponent>());

                // In a four-player lobby with two local gamers, spots 0 and 1 hold the session's
                // gamers in order as humans. Spots 2 and 3 are None, and the spot numbers run 0 to
                // 3.
                GameSettings settings = Settings(4);
                session = Lobby(settings);
                Assert.Equal(new[] { Player_Choice.Humman, Player_Choice.Humman, Player_Choice.None, Player_Choice.None },
                             settings.PlayerInfos.Select(s => s.choice));
                Assert.Equal(new[] { 0, 1, 2, 3 }, settings.PlayerInfos.Select(s => s.SpotNumber));
                Assert.Equal(session.AllGamers, settings.PlayerInfos.Take(2).Select(s => s.gamer));

                pad.Press(Buttons.A);                           // the host is ready, the other gamer is not
                GameThread.Frames(5);
                // With one gamer not ready, the session stays in Lobby.
                Assert.Equal(NetworkSessionState.Lobby, session.SessionState);
                pad.Press(Buttons.B);                           // cancel takes the ready back first
                Assert.False(session.Host.IsReady);
                Assert.IsType<LobbyScreen>(GameThread.Top);
                // The first A makes the host ready again. The next A, with the other gamer still
                // unready, brings up a message box to confirm the start.
                pad.Press(Buttons.A);
                pad.Press(Buttons.A);                           // the host asks to start anyway
                Assert.IsType<MessageBoxScreen>(GameThread.Top);
                // The settings go out with the start, as the other gamer reads its packets.
                LocalNetworkGamer other = session.LocalGamers[1];
                PacketReader reader = new PacketReader();
                NetworkGamer from;
                while (other.IsDataAvailable)
                    other.ReceiveData(reader, out from);
                Press(Keys.Enter);
                Assert.Equal(NetworkSessionState.Playing, session.SessionState);
                List<NetworkMessageType> sent = new List<NetworkMessageType>();
                // Only each packet's leading Int16, read as its NetworkMessageType, is checked,
                // and reading stops at an empty packet.
                while (other.IsDataAvailable && other.ReceiveData(reader, out from) > 0)
                    sent.Add((NetworkMessageType)reader.ReadInt16());
                Assert.Contains(NetworkMessageType.GameSettings, sent);
                Until<GameplayScreen>();
            });
        }

        /// <summary>
        /// One instance of each message kind for the round-trip theory, with non-default values
        /// such as a 130-character map name, a stick vector, a TimeSpan and a Vector2.
        /// </summary>
        public static IEnumerable<object[]> Messages()
        {
            InputWrapper input = new InputWrapper();
            input.CurrentState = new ControllerWrapper { ButtonsPressed = (ControllerButtons)1, LeftJoy = new Vector2(0.5f, -1) };
            yield return new object[] { new BoolNetworkMessage(NetworkMessageName.ReadyToStart, true) };
            yield return new object[] { new TextListNetworkMessage(NetworkMessageName.MapNameList) { MessageList = { "X-Out", new string('a', 130), "Arrows" } } };
            yield return new object[] { new ByteListNetworkMessage(NetworkMessageName.PlayerOrder) { ByteList = { 1, 0 } } };
            yield return new object[] { new InputWrapperMessage(input) };
            yield return new object[] { new TimeMessage(NetworkMessageName.Start) { Value = TimeSpan.FromSeconds(3) } };
            yield return new object[] { new IntMessage(NetworkMessageName.TimerUpdate, 120) };
            yield return new object[] { new Vector2Message(NetworkMessageName.PaddleSync, new Vector2(16, 238)) };
        }

        [Theory]
        [MemberData(nameof(Messages))]
        public void EachMessageKindComesBackFromItsSenderAsTheSameKindWithTheSameValues(NetworkMessage sent)
        {
            Online(game =>
            {
                // The session makes the host NetworkManager's LocalGamer, and the received message
                // must name that gamer as its owner.
                Session(2);
                NetworkMessage received = RoundTrip(sent);
                Assert.Equal(sent.GetType(), received.GetType());
                Assert.Equal(sent.MessageName, received.MessageName);
                Assert.Same(NetworkManager.Instance.LocalGamer, received.Owner);
                // Both messages are compared as the bytes their WritePacket produces, so every
                // serialized field must survive the trip.
                Assert.Equal(Body(sent), Body(received));
            });
        }

        [Fact]
        public void AMessageForSeveralGamersReachesEachOfThemWhole()
        {
            Online(game =>
            {
                NetworkSession session = Session(2);
                BoolNetworkMessage sent = new BoolNetworkMessage(NetworkMessageName.ReadyToStart, true);
                // Both local gamers are recipients, in reverse session order. RoundTrip still
                // requires exactly one received message, and its value must be intact.
                sent.ToList = new List<NetworkGamer> { session.AllGamers[1], session.AllGamers[0] };
                NetworkMessage received = RoundTrip(sent);
                Assert.True(((BoolNetworkMessage)received).Value);
            });
        }

        [Fact]
        public void TheGameSettingsMessageCarriesModesLevelsAndSeats()
        {
            Online(game =>
            {
                NetworkSession session = Session(2);
                GameSettings sent = Settings(4);
                sent.GameMode = Game_Mode.LifeBaddle;
                sent.GameDurration = 240;
                sent.BallSpeedPercent = 0.25f;
                sent.BallSpinPercent = 0.75f;
                sent.LevelFiles.Add(LevelManager.Instance.GetLevel("Outpost"));
                // Only the first two of four spots are filled, with the gamers in reverse session
                // order and boxes at (0,20) and (10,20).
                sent.PlayerInfos = new Spot[4];
                for (int i = 0; i < 2; i++)
                    sent.PlayerInfos[i] = new Spot { gamer = session.AllGamers[1 - i], choice = Player_Choice.Humman, SpotNumber = i, boxTopLeft = new Vector2(10 * i, 20) };

                GameSettings got = ((GameSettingsMessage)RoundTrip(new GameSettingsMessage(sent))).GameSettings;
                // The scalar settings are compared together as one tuple.
                Assert.Equal((sent.GameMode, sent.PlayerMode, sent.GameDurration, sent.BallSpeedPercent, sent.BallSpinPercent, sent.NumberOfPlayers),
                             (got.GameMode, got.PlayerMode, got.GameDurration, got.BallSpeedPercent, got.BallSpinPercent, got.NumberOfPlayers));
                Assert.Equal(sent.LevelFiles.Select(l => l.Name), got.LevelFiles.Select(l => l.Name));
                Assert.Equal(sent.PlayerInfos.Take(2).Select(s => (s.gamer, s.boxTopLeft)), got.PlayerInfos.Take(2).Select(s => (s.gamer, s.boxTopLeft)));
                // The receiving side gives each seat a control whose Player is that gamer's
                // signed-in player index.
                Assert.Equal(sent.PlayerInfos.Take(2).Select(s => ((LocalNetworkGamer)s.gamer).SignedInGamer.PlayerIndex), got.PlayerInfos.Take(2).Select(s => s.control.Player));
                // The unfilled spots come back as None with spot numbers 2 and 3.
                Assert.Equal(new[] { Player_Choice.Humman, Player_Choice.Humman, Player_Choice.None, Player_Choice.None }, got.PlayerInfos.Select(s => s.choice));
                Assert.Equal(new[] { 0, 1, 2, 3 }, got.PlayerInfos.Select(s => s.SpotNumber));
            });
        }

        #region Helpers

        /// <summary>
        /// Runs a test from a fresh main menu with nobody signed in and a pad attached; afterwards
        /// takes back its sessions and profiles and returns to the main menu.
        /// </summary>
        static void Online(Action<Pongout> test)
        {
            GameThread.Run(game =>
            {
                pad = VirtualPad.Of(padIndex);
                // Profiles is the live list behind Gamer.SignedInGamers, so clearing it signs
                // everyone out. The copy lets finally restore them in the same order.
                List<SignedInGamer> signedIn = Profiles.ToList();
                Profiles.Clear();
                NetworkSession lastSession = NetworkManager.Instance.NetworkSession;
                LocalNetworkGamer lastGamer = NetworkManager.Instance.LocalGamer;
                try
                {
                    GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                    test(game);
                }
                finally
                {
                    // ToList copies the matches first, because removing from game.Components while
                    // enumerating it would throw.
                    foreach (NetworkSessionComponent component in game.Components.OfType<NetworkSessionComponent>().ToList())
                        game.Components.Remove(component);
                    NetworkManager.Instance.NetworkSession = lastSession;
                    NetworkManager.Instance.LocalGamer = lastGamer;
                    Profiles.Clear();
                    signedIn.ForEach(Profiles.Add);
                    GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                }
            });
        }

        /// <summary>The signed-in profiles, in the order they signed in.</summary>
        static IList<SignedInGamer> Profiles
        {
            // ReadOnlyCollection's non-public Items is the list it wraps, so adding or removing
            // through it changes Gamer.SignedInGamers itself.
            get { return (IList<SignedInGamer>)typeof(ReadOnlyCollection<SignedInGamer>).GetProperty("Items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gamer.SignedInGamers); }
        }

        /// <summary>The player of the test's pad signs in through the Guide (another profile if it is player One's).</summary>
        static void SecondPlayerSignsIn()
        {
            // An unsigned pad player signs in directly. Otherwise, as after Play Online signed in
            // Player1, ShowSignIn(1, false) adds another profile.
            if (Gamer.SignedInGamers[padIndex] == null)
                Gamer.SignedInGamers.SignIn(padIndex);
            else
                Guide.ShowSignIn(1, false);
        }

        /// <summary>Runs frames until a screen of that type is on top.</summary>
        static void Until<T>()
        {
            // Runs at most 599 frames, since i starts at 1, and passes true to Frame on every
            // tenth. The assertion fails the test if the screen never arrives.
            for (int i = 1; i < 600 && !(GameThread.Top is T); i++)
                GameThread.Frame(i % 10 == 0);
            Assert.IsType<T>(GameThread.Top);
        }

        static void Press(params Keys[] keys)
        {
            // Each key goes through GameThread.Press in the order given.
            foreach (Keys key in keys)
                GameThread.Press(key);
        }

        static string Message(object messageBox)
        {
            // Reads MessageBoxScreen's private message field.
            return (string)typeof(MessageBoxScreen).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
        }

        /// <summary>Settings of a networked Point match for that many players, on one map.</summary>
        static GameSettings Settings(int players)
        {
            GameSettings settings = new GameSettings();
            settings.NetworkedGame = true;
            settings.NumberOfPlayers = players;
            // Exactly 2 players gives TwoPlayer; any other count gives FourPlayer, so 3 also gives
            // FourPlayer. Every match uses the single level Arrows.
            settings.PlayerMode = players == 2 ? Game_Mode.TwoPlayer : Game_Mode.FourPlayer;
            settings.GameMode = Game_Mode.PointBaddle;
            settings.LevelFiles.Add(LevelManager.Instance.GetLevel("Arrows"));
            return settings;
        }

        /// <summary>
        /// A session hosted by the pad's player with a second local gamer, as NetworkManager uses
        /// it from the lobby on.
        /// </summary>
        static NetworkSession Session(int players)
        {
            // The pad's player signs in as host, and ShowSignIn adds a second profile. The session
            // allows 2 local gamers and `players` gamers in total, with no private slots.
            Gamer.SignedInGamers.SignIn(padIndex);
            Guide.ShowSignIn(1, false);
            NetworkSession session = NetworkSession.Create(NetworkSessionType.PlayerMatch, 2, players, 0, new NetworkSessionProperties());
            // NetworkManager is pointed at the new session with the host as its LocalGamer, which
            // RoundTrip and the owner checks rely on.
            NetworkManager.Instance.NetworkSession = session;
            NetworkManager.Instance.LocalGamer = session.LocalGamers[0];
            return session;
        }

        /// <summary>The lobby of a new session, as Map Select's Play opens it.</summary>
        static NetworkSession Lobby(GameSettings settings)
        {
            // Cleared first so the profiles Session signs in are the only ones.
            Profiles.Clear();
            NetworkSession session = Session(settings.NumberOfPlayers);
            Pongout.Instance.GameSettings = settings;
            // The component is created before the lobby is shown. The first lobby test checks that
            // leaving removes it again.
            NetworkSessionComponent.Create(Pongout.Instance.ScreenManager, session);
            GameThread.Show(new BackgroundScreen(), new LobbyScreen(session));
            return session;
        }

        /// <summary>Sends a message through NetworkManager and returns what it reads back.</summary>
        static NetworkMessage RoundTrip(NetworkMessage message)
        {
            // Earlier messages are cleared so Assert.Single sees only this one. A single
            // Update(null) call must both send the queued message and read it back.
            NetworkManager.Instance.ReceivedMessages.Clear();
            NetworkManager.Instance.AddToSendList(message);
            NetworkManager.Instance.Update(null);
            return Assert.Single(NetworkManager.Instance.ReceivedMessages);
        }

        static byte[] Body(NetworkMessage message)
        {
            // Writes into a fresh PacketWriter and returns the bytes. The cast relies on the
            // writer's BaseStream being a MemoryStream.
            PacketWriter writer = new PacketWriter();
            message.WritePacket(writer);
            return ((MemoryStream)writer.BaseStream).ToArray();
        }

        #endregion
    }
}
