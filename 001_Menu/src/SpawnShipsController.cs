/*
 * Decides when the local client spawns every match ship, using three flags that ClearFlags resets
 * on each application state change. Spawning needs two things: the PlayersLoaded signal, which
 * sets _CanSpawnShips, and match data in which every player's ShipViewId is positive, which sets
 * _ReceivedFilledShipViewIds. TrySpawnShips is called after each of these and runs SpawnShips at
 * most once until the flags are cleared. TryFillShipViewIds allocates view ids for the local
 * player and, on the master client, for bots, and writes them to per-user room properties.
 */
using System.Linq;
using UnityEngine;
using GameServerProtocol;

public sealed class SpawnShipsController
{
    private bool _ShipsSpawned;
    private bool _CanSpawnShips;
    private bool _ReceivedFilledShipViewIds;

    public void ClearFlags()
    {
        _ShipsSpawned = false;
        _CanSpawnShips = false;
        _ReceivedFilledShipViewIds = false;
    }

    public static string GetShipViewIdPropertyKey(string userId)
    {
        return "ShipViewId_" + userId;
    }

    public void OnPlayersLoaded()
    {
        _CanSpawnShips = true;
        TrySpawnShips();
    }

    public void OnMatchDataLoaded(MatchData matchData)
    {
        if (!_ReceivedFilledShipViewIds)
        {
            // Once every id is positive the flag stays true; later match data cannot clear it
            // before ClearFlags.
            _ReceivedFilledShipViewIds = matchData.TeamData.All(a => a.ShipViewId > 0);
        }
    }

    public void TryFillShipViewIds()
    {
        // Once the ids are complete, no further view ids are allocated.
        if (_ReceivedFilledShipViewIds)
        {
            return;
        }

        var changes = new ExitGames.Client.Photon.Hashtable();

        TryFillShipViewId(PhotonNetwork.player.UserId, changes);

        if (PhotonNetwork.isMasterClient)
        {
            NetworkManager.Instance.MatchData.TeamData
                .Where(a => a.IsBot)
                .ForEach(a =>
                {
                    TryFillShipViewId(a.UserId, changes);
                });
        }


        if (changes.Count > 0)
        {
            PhotonNetwork.room.SetCustomProperties(changes);
        }
    }

    private static void TryFillShipViewId(string userId, ExitGames.Client.Photon.Hashtable changes)
    {
        var shipViewIdKey = GetShipViewIdPropertyKey(userId);
        var shipViewId = (int)PhotonNetwork.room.CustomProperties[shipViewIdKey];

        // A stored id outside the local player's range, including the initial 0, is replaced by a
        // newly allocated id. An id this client already generated is kept, so a repeated call does
        // not allocate again.
        if (!NetworkManager.IsViewIdGeneratedByLocalPlayer(shipViewId))
        {
            changes.Add(shipViewIdKey, PhotonNetwork.AllocateViewID());
        }
    }

    public void TrySpawnShips()
    {
        if (_ShipsSpawned || !_CanSpawnShips || !_ReceivedFilledShipViewIds)
        {
            return;
        }

        SpawnShips();
    }

    private void SpawnShips()
    {
        // The flag is set before the loop, so a re-entrant TrySpawnShips cannot spawn twice.
        _ShipsSpawned = true;

        foreach (var playerData in NetworkManager.Instance.MatchData.TeamData)
        {
            var isLocalPlayers = playerData.UserId == PhotonNetwork.player.UserId;

            var ship = SpawnShip(playerData);
            // The view id comes from the match data, so every client gives the same ship the same
            // id.
            ship.AddPhotonView(playerData.ShipViewId);

            CommonProtocol.PlayerType playerType;

            if (isLocalPlayers)
            {
                playerType = CommonProtocol.PlayerType.Local;
            }
            else if (playerData.IsBot && PhotonNetwork.isMasterClient)
            {
                playerType = CommonProtocol.PlayerType.Bot;
            }
            else
            {
                playerType = CommonProtocol.PlayerType.Remote;
            }

            GameManager.SetPlayerType(ship, playerType);
        }

        // The server is notified once, after all ships are spawned.
        NetworkManagerHelper.SendPlayerSpawned();
    }

    private static ShipController SpawnShip(PlayerData playerData)
    {
        // The spawn point is looked up by team and index; the instance is placed at its position
        // and rotation.
        var spawnPoint = SpawnSystem.GetSpawnPoint(playerData.TeamIndex, playerData.SpawnPointIndex);
        var shipConfiguration = ShipStatsConstructor.Construct(playerData.ShipData, true);

        var ship = ShipConstructor.Construct(playerData.ShipData);
        var spawnedShip = Object.Instantiate(ship, spawnPoint.transform.position, spawnPoint.transform.rotation);
        spawnedShip.Initialize(ship.ShipType, ship.ModelId);
        spawnedShip.SetShipStats(shipConfiguration);
        spawnedShip.TeamIndex = playerData.TeamIndex;

        spawnedShip.SetNickName(playerData.Nickname);

        return spawnedShip;
    }
}
