// Stand-in for Mirror's networking: one server and its clients in this process. Messages pass as
// objects; only the player object of this machine's own (host) client has authority.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public class NetworkReader { }

    public class NetworkWriter { }

    public class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }
        public virtual void Deserialize(NetworkReader reader) { }
    }

    /// <summary>A client's connection to the server, the same object on both sides.</summary>
    public class NetworkConnection
    {
        internal GameObject player;

        /// <summary>Delivers the message to the server's handler for its type.</summary>
        public void Send<T>(T message) where T : MessageBase
        {
            if (NetworkServer.handlers.TryGetValue(typeof(T), out Action<NetworkConnection, MessageBase> handler))
            {
                handler(this, message);
            }
            else
            {
                Debug.LogError("Unknown message " + typeof(T).Name);
            }
        }
    }

    public static class NetworkServer
    {
        internal static NetworkManager manager;
        internal static NetworkConnection localConnection;
        internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
        internal static readonly Dictionary<Type, Action<NetworkConnection, MessageBase>> handlers = new Dictionary<Type, Action<NetworkConnection, MessageBase>>();

        public static void RegisterHandler<T>(Action<NetworkConnection, T> handler) where T : MessageBase
        {
            handlers[typeof(T)] = (conn, message) => handler(conn, (T)message);
        }

        public static void AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            conn.player = player;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool hasAuthority => NetworkServer.localConnection != null && NetworkServer.localConnection.player == gameObject;
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        NetworkConnection clientConnection;

        /// <summary>The connections that have a player.</summary>
        public int numPlayers => NetworkServer.connections.Count(c => c.player != null);

        public virtual void OnStartServer() { }

        public virtual void OnServerAddPlayer(NetworkConnection conn)
        {
            NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab, Vector3.zero, Quaternion.identity));
        }

        /// <summary>Asks the server to add a player for this connection.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            NetworkServer.manager.OnServerAddPlayer(conn);
        }

        /// <summary>Destroys the player of the connection that left.</summary>
        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            Destroy(conn.player);
            conn.player = null;
        }

        /// <summary>Starts a new server, then this machine's own client connects to it.</summary>
        public void StartHost()
        {
            NetworkServer.connections.Clear();
            NetworkServer.handlers.Clear();
            NetworkServer.manager = this;
            OnStartServer();
            StartClient();
            NetworkServer.localConnection = NetworkServer.connections[0];
        }

        /// <summary>One more client joins the running server.</summary>
        public void StartClient()
        {
            NetworkConnection conn = new NetworkConnection();
            clientConnection = conn;
            NetworkServer.connections.Add(conn);
            OnClientConnect(conn);
        }

        /// <summary>This client leaves the server.</summary>
        public void StopClient()
        {
            NetworkServer.connections.Remove(clientConnection);
            NetworkServer.manager.OnServerDisconnect(clientConnection);
        }
    }
}
