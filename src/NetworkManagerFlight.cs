using Mirror;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns each player's aircraft at the next spawn point when its client sends CreatePlayerMessage.
/// </summary>
public class NetworkManagerFlight : NetworkManager
{
    [SerializeField]
    public List< Transform> spawnPositions;
    int numConnectedPlayers = 0;
    public override void OnStartServer()
    {
        base.OnStartServer();
        // Without this handler the server would not act on the message clients send on connect.
        NetworkServer.RegisterHandler<CreatePlayerMessage>(OnCreateCharacter);
    }

    /// <summary>
    /// Called on the server when a client adds a new player with ClientScene.AddPlayer.
    /// </summary>
    /// <param name="conn">Connection from client.</param>
    /// 

    public override void OnServerAddPlayer(NetworkConnection conn)
    {
        // The base method is not called, so no player is created here; spawning happens in
        // OnCreateCharacter.
        if (numPlayers == 2)
        {
            Debug.LogError("all players have joined");
        }
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        base.OnClientConnect(conn);
        Debug.LogError("onclientconnect");
        var message = new CreatePlayerMessage
        {
            flightModel = FlightModels.model1,
            textMessage = "this is the flight model I want to spawn with"
        };

        // Each client requests its aircraft as soon as it connects.
        conn.Send(message);
    }
    void OnCreateCharacter(NetworkConnection conn, CreatePlayerMessage message)
    {
        // playerPrefab is the one assigned in the inspector in Network
        // Manager but you can use different prefabs per race for example

        if (numConnectedPlayers < 0 || numConnectedPlayers >= spawnPositions.Count)
        {
            Debug.LogError("no free spawn position");
            return;
        }

        // numConnectedPlayers picks the spawn point; once it reaches Count, later requests are
        // refused.
        Vector3 spawnpos = spawnPositions[numConnectedPlayers].transform.position;
        Quaternion spawnrot = spawnPositions[numConnectedPlayers].transform.rotation;
        // The counter only grows and disconnects do not lower it, so N spawn points allow N joins
        // per run.
        numConnectedPlayers++;
        GameObject gameobject = Instantiate(playerPrefab, spawnpos, spawnrot);
         // Makes the new object this connection's player so its client gets authority over it.
         NetworkServer.AddPlayerForConnection(conn, gameobject);
    }

    /// <summary>
    /// Called on the server when a client disconnects.
    /// </summary>
    /// <param name="conn">Connection from client.</param>
    /// 
    public override void OnServerDisconnect(NetworkConnection conn)
    {
        base.OnServerDisconnect(conn);
    }
}

/// <summary>
/// Create Character message, containing a chosen Player and name
/// </summary>
internal class CreatePlayerMessage : MessageBase
{
    public FlightModels flightModel { get; set; }
    public string textMessage { get; set; }

    // Use this to deserialize the object
    public override void Deserialize(NetworkReader reader)
    {
        base.Deserialize(reader);
    }

    // Use this to serialize the object.
    public override void Serialize(NetworkWriter writer)
    {
        base.Serialize(writer);
    }
}
