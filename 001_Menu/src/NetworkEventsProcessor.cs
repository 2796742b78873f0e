/*
 * Routes incoming Photon events to per-message handlers. OnEventCall picks the payload type by
 * event code, deserializes it, and passes the first non-null sub-message to a matching private
 * handler. Code 10 carries server messages, whose handlers update GameManager, ControlPoint and
 * ShipController state. Code 12 carries client-to-client requests and replies, and the request
 * handlers answer the sender through NetworkManagerHelper. Some handlers start such an exchange
 * themselves: an ownership change asks the new owner for ship health, and a control point owner
 * update makes non-master clients ask the master for takeover progress.
 */
using GameServerProtocol;
using UnityEngine;

public static class NetworkEventsProcessor
{
    /// <summary>
    /// senderId is the Photon actor that raised the event; only the client-to-client request
    /// handlers use it, to address their reply. Codes other than 10, 11 and 12 fall through the
    /// switch with no effect.
    /// </summary>
    public static void OnEventCall(byte eventCode, object content, int senderId)
    {
        switch (eventCode)
        {
            // Aggregate event for all server messages
            case 10:
                {
                    // content is cast straight to byte[], so a payload of any other type throws
                    // InvalidCastException before any handler runs.
                    ServerMessage message = ServerProtocol.Serializer.Deserialize<ServerMessage>((byte[])content);

                    // The checks run in a fixed order and the first non-null field wins; a message
                    // carrying both PlayersJoined and StartGame would only run PlayersJoined. A
                    // message with none of these fields reaches the final break and is ignored.
                    if (message.PlayersJoined != null)
                    {
                        PlayersJoined(message.PlayersJoined);

                        break;
                    }
                    if (message.PlayersLoaded != null)
                    {
                        PlayersLoaded(message.PlayersLoaded);

                        break;
                    }
                    if (message.PlayersSpawned != null)
                    {
                        PlayersSpawned(message.PlayersSpawned);

                        break;
                    }
                    if (message.PrepareGame != null)
                    {
                        PrepareGame(message.PrepareGame);

                        break;
                    }
                    if (message.StartGame != null)
                    {
                        StartGame(message.StartGame);

                        break;
                    }
                    if (message.UpdateGameState != null)
                    {
                        UpdateGameState(message.UpdateGameState);

                        break;
                    }
                    if (message.UpdateControlPointOwners != null)
                    {
                        UpdateControlPointOwners(message.UpdateControlPointOwners);

                        break;
                    }
                    if (message.GameFinished != null)
                    {
                        GameFinished(message.GameFinished);

                        break;
                    }
                    if (message.ReleasePlayerShip != null)
                    {
                        ReleasePlayerShip(message.ReleasePlayerShip);

                        break;
                    }
                    if (message.GrabShips != null)
                    {
                        GrabShips(message.GrabShips);

                        break;
                    }
                    if (message.SetOwnersOfShips != null)
                    {
                        SetOwnersOfShips(message.SetOwnersOfShips);

                        break;
                    }

                    break;
                }
                // Aggregate event for client to client messages
            case 12:
                {
                    // Same first-match rule as code 10; requests carry senderId so the reply goes
                    // back only to the asker.
                    ClientToClientMessage message = ServerProtocol.Serializer.Deserialize<ClientToClientMessage>((byte[])content);

                    if (message.RequestControlPointProgress != null)
                    {
                        RequestControlPointProgress(message.RequestControlPointProgress, senderId);

                        break;
                    }
                    if (message.UpdateControlPointProgress != null)
                    {
                        UpdateControlPointProgress(message.UpdateControlPointProgress);

                        break;
                    }
                    if (message.RequestShipHealth != null)
                    {
                        RequestShipHealth(message.RequestShipHealth, senderId);

                        break;
                    }
                    if (message.UpdateShipHealth != null)
                    {
                        UpdateShipHealth(message.UpdateShipHealth);

                        break;
                    }

                    break;
                }
            case 11:
                {
                    // Code 11 payloads are never processed; receiving one is only logged as an
                    // error.
                    Debug.LogError("Client event echo");

                    break;
                }
        }
    }

    // Server -> Client

    private static void PlayersJoined(PlayersJoined playersJoined)
    {
        // Only in debug mode does PlayersJoined do anything: each notice asks the server to
        // jump-start the game.
        if (NetworkManager.Instance.DebugMode)
        {
            NetworkManagerHelper.SendJumpStartGame();
        }
    }

    private static void PlayersLoaded(PlayersLoaded playersLoaded)
    {
        // Only the master client sends InitializeGame with its registered control point ids, so
        // one client makes the request; every client then lets SpawnShipsController allow spawning
        // and try to spawn.
        if (PhotonNetwork.isMasterClient)
        {
            NetworkManagerHelper.SendInitializeGame();
        }

        NetworkManager.Instance.SpawnShipsController.OnPlayersLoaded();
    }

    private static void PlayersSpawned(PlayersSpawned playersSpawned)
    {
    }

    private static void PrepareGame(PrepareGame prepareGame)
    {
        GameManager.Instance.PrepareGame(prepareGame.Timestamp);
        // Loading is marked complete only after GameManager has taken the prepare timestamp.
        ApplicationManager.MarkLoadingComplete();
    }

    private static void StartGame(StartGame startGame)
    {
        var isRunning = GameManager.Instance.GameInProgress;
        
        // A repeated StartGame for a running game is dropped, so NetworkManager's OnStartGame is
        // raised once per game.
        if(isRunning)
        {
            return;
        }

        NetworkManager.Instance.StartGame();
    }

    private static void UpdateGameState(UpdateGameState updateGameState)
    {
        // Scores are assigned as the server sent them, with no merge with earlier local values.
        GameManager.Instance.TeamScores = updateGameState.GameState.TeamScores;
    }

    private static void UpdateControlPointOwners(UpdateControlPointOwners updateControlPointOwners)
    {
        if (updateControlPointOwners.ControlPointOwners == null)
        {
            return;
        }

        // Each key is a control point id and each value the team that now owns it.
        foreach (var pair in updateControlPointOwners.ControlPointOwners)
        {
            var controlPoint = ControlPoint.ControlPoints[pair.Key];
            controlPoint.SetOwnerTeam(pair.Value);
        }

        // After owners change, non-master clients ask the master client for takeover progress; the
        // master answers through RequestControlPointProgress below.
        if (!PhotonNetwork.isMasterClient)
        {
            NetworkManagerHelper.SendRequestControlPointProgress();
        }
    }

    private static void GameFinished(GameFinished gameFinished)
    {
        var isRunning = GameManager.Instance.GameInProgress;

        // Mirrors StartGame: a finish for a game not in progress is ignored, so FinishGame runs
        // only while a game is running.
        if (!isRunning)
        {
            return;
        }

        var gameResult = gameFinished.GameResult;
        GameManager.Instance.FinishGame(gameResult.WinnerTeam, gameResult.EndGameReason);
    }

    private static void ReleasePlayerShip(ReleasePlayerShip releasePlayerShip)
    {
        var ship = ShipController.GetShipByPhotonViewId(releasePlayerShip.ViewId);

        // Sends this client's view of the released ship to all other clients: x/z position and yaw
        // from its Rigidbody, then health. Their UpdateLocationRPC forces one immediate
        // correction.
        ship.PhotonView.RPC("UpdateLocationRPC", PhotonTargets.Others, ship.NetworkController.SendPosition(), ship.NetworkController.SendRotationAngle());
        ship.PhotonView.RPC("SetHealthRPC", PhotonTargets.Others, ship.Health);
    }

    private static void GrabShips(GrabShips grabShips)
    {
    }

    private static void SetOwnersOfShips(SetOwnersOfShips setOwnersOfShips)
    {
        // With no ships spawned there is nothing to reassign, and the whole message is dropped.
        if (ShipController.AllShips.IsNullOrEmpty())
        {
            return;
        }

        foreach (var pair in setOwnersOfShips.OwnersOfShips)
        {
            var ship = ShipController.GetShipByPhotonViewId(pair.Key);

            var newOwnerId = pair.Value;
            // Keys are ship view ids and values are the new owner's actor id, compared here with
            // this client's id.
            var isLocalOwner = newOwnerId == PhotonNetwork.player.ID;

            ship.SetPhotonViewOwner(newOwnerId);

            // When another client now owns the ship, this client asks that owner for current
            // health; when it owns the ship itself, it keeps its local health.
            if (!isLocalOwner)
            {
                NetworkManagerHelper.SendRequestShipHealth(ship);
            }

            // The local player's own ship keeps its player type; only other ships are
            // reclassified.
            if (ship.IsLocalPlayerShip)
            {
                continue;
            }

            // Only the master client that now owns a ship runs it as a bot. For example, if the
            // owner id equals the master's actor id, the master sets Bot and every other client
            // sets Remote.
            var playerType = PhotonNetwork.isMasterClient && isLocalOwner ? CommonProtocol.PlayerType.Bot : CommonProtocol.PlayerType.Remote;
            GameManager.SetPlayerType(ship, playerType);
        }
    }

    // Client -> Client

    private static void RequestControlPointProgress(RequestControlPointProgress requestControlPointProgress, int senderId)
    {
        // Replies only to the asking sender, with the progress of every control point registered
        // on this client.
        NetworkManagerHelper.SendUpdateControlPointProgress(senderId);
    }

    private static void UpdateControlPointProgress(UpdateControlPointProgress updateControlPointProgress)
    {
        foreach (var controlPointProgress in updateControlPointProgress.ControlPointProgress)
        {
            var controlPoint = ControlPoint.ControlPoints[controlPointProgress.ControlPointId];
            // Each entry applies both the takeover team and the progress to the point with that
            // id.
            controlPoint.SetProgress(controlPointProgress.TakeoverTeamId, controlPointProgress.TakeoverProgress);
        }
    }

    private static void RequestShipHealth(RequestShipHealth requestShipHealth, int senderId)
    {
        // Answers the requester with this client's current health for the named ship.
        NetworkManagerHelper.SendUpdateShipHealth(requestShipHealth.ShipViewId, senderId);
    }

    private static void UpdateShipHealth(UpdateShipHealth updateShipHealth)
    {
        var ship = ShipController.GetShipByPhotonViewId(updateShipHealth.ShipViewId);
        // SetHealthRPC is called here as a plain method, so the health changes only on this
        // client.
        ship.SetHealthRPC(updateShipHealth.Health);
    }
}
