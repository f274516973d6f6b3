// Stand-in for XNA 3.1 Microsoft.Xna.Framework.Net sessions (a game's network service), which MonoGame
// lacks: sessions are held in this process. Create makes a session hosted here whose gamers are the
// signed-in profiles; its events are raised from Update, as XNA's are; Find finds no other machine. The
// Begin/End forms finish at once, handing back an IAsyncResult that is already completed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// The kinds of network session.
    /// </summary>
    public enum NetworkSessionType
    {
        SystemLink,
        PlayerMatch,
    }

    /// <summary>
    /// Where a session is: in its lobby or in a game.
    /// </summary>
    public enum NetworkSessionState
    {
        Lobby,
        Playing,
    }

    /// <summary>
    /// Why a session ended.
    /// </summary>
    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected,
    }

    /// <summary>
    /// Numbered values describing a session, for others to search by.
    /// </summary>
    public sealed class NetworkSessionProperties
    {
        readonly int?[] values = new int?[8];

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }
    }

    /// <summary>
    /// A session found by NetworkSession.Find.
    /// </summary>
    public sealed class AvailableNetworkSession
    {
        public string HostGamertag { get; }
    }

    /// <summary>
    /// The sessions NetworkSession.Find found.
    /// </summary>
    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }

        /// <summary>
        /// Nothing is held open for a found session here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Arguments of NetworkSession.GamerJoined.
    /// </summary>
    public class GamerJoinedEventArgs : EventArgs
    {
        internal GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Arguments of NetworkSession.GamerLeft.
    /// </summary>
    public class GamerLeftEventArgs : EventArgs
    {
        public NetworkGamer Gamer { get; }
    }

    /// <summary>
    /// Arguments of NetworkSession.GameStarted.
    /// </summary>
    public class GameStartedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of NetworkSession.SessionEnded.
    /// </summary>
    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndReason EndReason { get; }
    }

    /// <summary>
    /// A multiplayer session, hosted in this process.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();

        // Gamers whose GamerJoined event has not been raised yet, and whether GameStarted is due.
        readonly List<NetworkGamer> joinsToRaise = new List<NetworkGamer>();
        bool gameStartToRaise;

        NetworkSession(int maxLocalGamers)
        {
            foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
            {
                if (localGamers.Count < maxLocalGamers)
                {
                    LocalNetworkGamer gamer = new LocalNetworkGamer(this, (byte)allGamers.Count, signedInGamer);
                    localGamers.Add(gamer);
                    allGamers.Add(gamer);
                    joinsToRaise.Add(gamer);
                }
            }

            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
            RemoteGamers = new GamerCollection<NetworkGamer>(new List<NetworkGamer>());
        }

        #region Create and Find

        /// <summary>
        /// Hosts a session here whose local gamers are the first maxLocalGamers signed-in profiles.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
                                            int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            return new NetworkSession(maxLocalGamers);
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
                                               int privateGamerSlots, NetworkSessionProperties sessionProperties,
                                               AsyncCallback callback, object asyncState)
        {
            return Completed(Create(sessionType, maxLocalGamers, maxGamers, privateGamerSlots, sessionProperties),
                             callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)((CompletedOperation)result).Result;
        }

        /// <summary>
        /// Looks for sessions hosted elsewhere. There is no other machine, so none is found.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType,
                                                             IEnumerable<SignedInGamer> localGamers,
                                                             NetworkSessionProperties searchProperties)
        {
            return new AvailableNetworkSessionCollection(new List<AvailableNetworkSession>());
        }

        /// <summary>
        /// Joins a session that Find found. Find finds none here, so no session can be joined.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            throw new InvalidOperationException("The session is no longer available.");
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                             NetworkSessionProperties searchProperties,
                                             AsyncCallback callback, object asyncState)
        {
            return Completed(Find(sessionType, localGamers, searchProperties), callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)((CompletedOperation)result).Result;
        }

        static IAsyncResult Completed(object result, AsyncCallback callback, object asyncState)
        {
            IAsyncResult asyncResult = new CompletedOperation(result, asyncState);
            if (callback != null)
            {
                callback(asyncResult);
            }
            return asyncResult;
        }

        /// <summary>
        /// An operation that finished when it was begun.
        /// </summary>
        sealed class CompletedOperation : IAsyncResult
        {
            WaitHandle waitHandle;

            public CompletedOperation(object result, object asyncState)
            {
                Result = result;
                AsyncState = asyncState;
            }

            public object Result { get; private set; }

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return waitHandle ?? (waitHandle = new ManualResetEvent(true)); }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }

        #endregion

        #region Gamers

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        /// <summary>
        /// Gamers on other machines: there are none here.
        /// </summary>
        public GamerCollection<NetworkGamer> RemoteGamers { get; private set; }

        /// <summary>
        /// The gamer hosting the session: the first local gamer.
        /// </summary>
        public NetworkGamer Host
        {
            get { return allGamers[0]; }
        }

        /// <summary>
        /// Whether this machine hosts the session.
        /// </summary>
        public bool IsHost
        {
            get { return Host.IsLocal; }
        }

        public bool IsEveryoneReady
        {
            get { return allGamers.TrueForAll(gamer => gamer.IsReady); }
        }

        /// <summary>
        /// The gamer with that id, or null when the session has none.
        /// </summary>
        public NetworkGamer FindGamerById(byte gamerId)
        {
            return allGamers.Find(gamer => gamer.Id == gamerId);
        }

        #endregion

        #region State

        public NetworkSessionState SessionState { get; private set; }

        /// <summary>
        /// Kept as set. Packets pass between gamers of this one process, so no delay is added to them.
        /// </summary>
        public TimeSpan SimulatedLatency { get; set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Moves the session from the lobby into a game; GameStarted is raised at the next Update.
        /// </summary>
        public void StartGame()
        {
            SessionState = NetworkSessionState.Playing;
            gameStartToRaise = true;
        }

        /// <summary>
        /// Moves the session from a game back to the lobby.
        /// </summary>
        public void EndGame()
        {
            SessionState = NetworkSessionState.Lobby;
        }

        /// <summary>
        /// Raises the events of what happened since the last call: GamerJoined for each gamer who
        /// joined (at the first call, every gamer of the new session), then GameStarted.
        /// </summary>
        public void Update()
        {
            foreach (NetworkGamer gamer in joinsToRaise)
            {
                if (GamerJoined != null)
                {
                    GamerJoined(this, new GamerJoinedEventArgs(gamer));
                }
            }
            joinsToRaise.Clear();

            if (gameStartToRaise)
            {
                gameStartToRaise = false;
                if (GameStarted != null)
                {
                    GameStarted(this, new GameStartedEventArgs());
                }
            }
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        #endregion

        #region Events

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;

        public event EventHandler<GameStartedEventArgs> GameStarted;

        /// <summary>
        /// No gamer leaves a session held in this process by itself, so this is never raised.
        /// </summary>
        public event EventHandler<GamerLeftEventArgs> GamerLeft
        {
            add { }
            remove { }
        }

        /// <summary>
        /// No other machine can end or drop a session held in this process, so this is never raised.
        /// </summary>
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded
        {
            add { }
            remove { }
        }

        #endregion
    }
}
