/*
 * Builds protocol messages and hands them to PhotonServerUtils: ClientMessage instances go to the
 * server, and ClientToClientMessage instances go to one actor id. The request and reply pairs
 * match the handlers in NetworkEventsProcessor. SendRequestShipHealth targets the ship's owner,
 * whose handler calls SendUpdateShipHealth back to the requester. SendRequestControlPointProgress
 * targets the master client, which replies with SendUpdateControlPointProgress. Values are read
 * from the local ShipController and ControlPoint registries at send time, so each reply reflects
 * the sender's own view.
 */
using System.Collections.Generic;
using System.Linq;
using GameServerProtocol;

public static class NetworkManagerHelper
{
	public static void SendPlayerLoaded()
	{
		var clientMessage = new ClientMessage
		{
			PlayerLoaded = new PlayerLoaded()
		};

		PhotonServerUtils.SendMessageToServer(clientMessage);
	}

    public static void SendPlayerSpawned()
    {
        var clientMessage = new ClientMessage
        {
            PlayerSpawned = new PlayerSpawned()
        };

        PhotonServerUtils.SendMessageToServer(clientMessage);
    }

    public static void SendShipDeath(int shipViewId)
    {
        var clientMessage = new ClientMessage
        {
            ShipDeath = new ShipDeath
            {
                ViewId = shipViewId
            }
        };

        PhotonServerUtils.SendMessageToServer(clientMessage);
    }

    public static void SendRequestShipHealth(ShipController ship)
    {
        var shipView = ship.PhotonView;
        var message = new ClientToClientMessage { RequestShipHealth = new RequestShipHealth {ShipViewId = shipView.viewID } };

        // Addressed to the view's current owner, so the health reply comes from the client that
        // controls the ship.
        PhotonServerUtils.SendMessageToClient(message, shipView.ownerId);
    }

    public static void SendUpdateShipHealth(int shipViewId, int playerId)
    {
        var ship = ShipController.GetShipByPhotonViewId(shipViewId);
        // Health is read at send time from the local ship found by view id.
        var message = new ClientToClientMessage { UpdateShipHealth = new UpdateShipHealth { ShipViewId = shipViewId, Health = ship.Health } };

        PhotonServerUtils.SendMessageToClient(message, playerId);
    }

    public static void SendUpdateControlPointOwner(int controlPointId, int ownerTeamId)
    {
        var message = new ClientMessage
        {
            UpdateControlPointOwners = new UpdateControlPointOwners
            {
                ControlPointOwners = new Dictionary<int, int>
                {
                    { controlPointId, ownerTeamId }
                }
            }
        };

        PhotonServerUtils.SendMessageToServer(message);
    }

    public static void SendRequestControlPointProgress()
    {
        var message = new ClientToClientMessage {RequestControlPointProgress = new RequestControlPointProgress()};

        // The request always goes to the master client, which answers through
        // SendUpdateControlPointProgress.
        PhotonServerUtils.SendMessageToClient(message, PhotonNetwork.masterClient.ID);
    }

    public static void SendUpdateControlPointProgress(int playerId)
    {
        var controlPointProgressList = new List<ControlPointProgress>();

        // Every registered control point goes into the snapshot, so the reply is complete
        // whichever points changed.
        foreach (var controlPoint in ControlPoint.ControlPoints.Values)
        {
            var controlPointProgress = new ControlPointProgress
            {
                ControlPointId = controlPoint.Id,
                TakeoverTeamId = controlPoint.TakeoverTeam,
                TakeoverProgress = controlPoint.TakeoverProgress
            };

            controlPointProgressList.Add(controlPointProgress);
        }

        var message = new ClientToClientMessage
        {
            UpdateControlPointProgress = new UpdateControlPointProgress
            {
                ControlPointProgress = controlPointProgressList.ToArray()
            }
        };

        PhotonServerUtils.SendMessageToClient(message, playerId);
    }

    public static void SendInitializeGame()
    {
        var message = new ClientMessage
        {
            InitializeGame = new InitializeGame
            {
                ControlPointIds = ControlPoint.ControlPoints.Keys.ToList()
            }
        };

        PhotonServerUtils.SendMessageToServer(message);
    }

    /// <summary>
    /// Called from the PlayersJoined handler only when debug mode is on.
    /// </summary>
    public static void SendJumpStartGame()
    {
        var message = new ClientMessage
        {
            JumpStartGame = new JumpStartGame()
        };

        PhotonServerUtils.SendMessageToServer(message);
    }
}
