/*
 * Keeps an animated list of status markers for the ships of one team, allied or opposing by
 * AliedStatus. On enable it listens for ship deaths and, once all players' ships exist, creates
 * one marker per ship with living ships first. Each marker keeps a SortPosition from a type-and-id
 * order that ignores deaths. When a ship dies, its marker is either updated in place or replaced:
 * a new dead marker grows in the dead section while the old one shrinks. Update runs the marker
 * animations, removes markers flagged ToDestroy, and relays out the group.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public sealed class TeamShipsStatus : MonoBehaviour
{
	public ShipStatusMarker ShipStatus;
	public LayoutGroup LayoutGroup;
	public bool AliedStatus;

	/// <summary>
	/// Set once the first build of the list is done; until then Update skips animation.
	/// </summary>
	private bool _Initialized;
	private readonly List<ShipStatusMarker> _ShipsStatus = new List<ShipStatusMarker>();
	/// <summary>
	/// Markers flagged for destruction are collected here first, because removing from _ShipsStatus
	/// inside its own foreach would throw.
	/// </summary>
	private readonly List<ShipStatusMarker> _DeleteStatus = new List<ShipStatusMarker>();

	private readonly ShipComparer _SortShips = new ShipComparer();
	private readonly ShipComparerWithDeath _SortShipsWithDeath = new ShipComparerWithDeath();

	[Range(0.1f, 10)]
	public float ResizeTime = 10f;
	[Range(0.01f, 5)]
	public float FadeTime = 0.1f;

	private void OnEnable()
	{
		ShipController.OnDeath += OnShipDead;
		StartCoroutine(Initialize());
	}
	
	private void OnDisable()
	{
		ShipController.OnDeath -= OnShipDead;
	}

	/// <summary>
	/// Ships of the other team, or deaths before the list is built, find no living marker and are
	/// ignored.
	/// </summary>
	private void OnShipDead(ShipController shipController)
	{
		if (shipController == null)
			return;

		var ship = _ShipsStatus.Find(x => x.IdShip == shipController.InstanceId && !x.IsDead);
		if (ship == null)
			return;

		// idenfying free space in the end of the current list
		ShipStatusMarker nextDeadMarker = null;
		var maxLivingSortPosition = -1;
		var hasDeadMarkerBefore = false;
		foreach (var marker in _ShipsStatus)
		{
			if (!marker.IsActive)
				continue;

			if (marker.IsDead)
			{
				// Among active dead markers it keeps the one with the smallest SortPosition above
				// the dying ship's, and flags any dead marker at or below it. The dying ship still
				// counts as living, so it takes part in maxLivingSortPosition.
				if (ship.SortPosition < marker.SortPosition)
				{
					if (nextDeadMarker == null)
						nextDeadMarker = marker;
					else
						nextDeadMarker = nextDeadMarker.SortPosition < marker.SortPosition ? nextDeadMarker : marker;
				}
				else
				{
					hasDeadMarkerBefore = true;
				}
			}
			else
			{
				maxLivingSortPosition = marker.SortPosition > maxLivingSortPosition ? marker.SortPosition : maxLivingSortPosition;
			}
		}

		// create and update data
		var dataShip = new ShipStatusData();
		dataShip.IdShip = shipController.InstanceId;
		dataShip.ShipType = shipController.ShipType;
		dataShip.IsDead = shipController.Dead;
		dataShip.IsLocalPlayer = shipController.IsLocalPlayerShip;
		dataShip.IsAlied = AliedStatus;

		// if (there is no free space after current position)
		if (nextDeadMarker == null && maxLivingSortPosition == ship.SortPosition && !hasDeadMarkerBefore)
		{
			// In-place case: the dying ship holds the highest living position and no dead markers
			// exist. Its marker is updated and plays AnimLastShip instead of being replaced.
			dataShip.SortPos = maxLivingSortPosition;
			ship.SetData(dataShip);
			ship.AnimLastShip();
			return;
		}

		var newShip = Instantiate(ShipStatus, LayoutGroup.transform);
		// The new marker goes just before the next dead marker in the hierarchy, or to sibling
		// index 1000 when there is none.
		newShip.transform.SetSiblingIndex(nextDeadMarker != null ? nextDeadMarker.transform.GetSiblingIndex() : 1000);
		newShip.SetData(dataShip);
		_ShipsStatus.Add(newShip);

		// The replacement inherits the dying ship's sort slot, so later deaths compare against the
		// same position.
		newShip.SortPosition = ship.SortPosition;
		ship.StartAnimMinimize();
		newShip.StartAnimMaximize();
	}

	/// <summary>
	/// On a re-enable after the first build this does nothing, so markers are not rebuilt.
	/// </summary>
	private IEnumerator Initialize()
	{
		if (!_Initialized)
		{
			// Holds the build back until the ship count equals Constants.PlayersCount.
			yield return new WaitUntil(() => ShipController.AllShips.Count == Constants.PlayersCount);

			var allShips = new List<ShipStatusData>();
			var teamIndex = ShipController.LocalPlayerShip.TeamIndex;
			var targetTeam = AliedStatus ? teamIndex : (teamIndex % 2) + 1;
			foreach (var ship in ShipController.AllShips.Where(a => a.TeamIndex == targetTeam))
			{
				// Entries are matched by instance id, so a ship listed twice fills one entry and
				// its later fields overwrite the earlier ones.
				var data = allShips.Find(x => x.IdShip == ship.InstanceId);
				if (data == null)
				{
					data = new ShipStatusData();
					allShips.Add(data);
				}

				data.IdShip = ship.InstanceId;
				data.ShipType = ship.ShipType;
				data.IsDead = ship.Dead;
				data.IsLocalPlayer = ship.IsLocalPlayerShip;
				data.IsAlied = AliedStatus;
			}

			allShips.Sort(_SortShips);

			var maxSort = -1;
			// Ships get positions 0, 1, 2 and so on in type-then-id order; with three ships the
			// positions are 0, 1 and 2.
			allShips.ForEach(x => x.SortPos = ++maxSort);

			// resort full list
			allShips.Sort(_SortShipsWithDeath);

			// Markers are created and filled only when there are more ships than markers; each
			// then gets the data at its own index.
			if (allShips.Count > _ShipsStatus.Count)
			{
				for (var i = 0; i < allShips.Count; i++)
				{
					if (_ShipsStatus.Count <= i)
					{
						var ss = Instantiate(ShipStatus, LayoutGroup.transform);
						_ShipsStatus.Add(ss);
					}

					_ShipsStatus[i].SetData(allShips[i], true);
				}
			}
			
			_Initialized = true;
		}
	}
	
	private void Update()
	{
		if (!_Initialized)
			return;

		AnimateStatusMarker();
	}

	private void AnimateStatusMarker()
	{
		var needRefresh = false;
		foreach (var shipStatus in _ShipsStatus)
		{
			if (shipStatus.UpdateAnimate(ResizeTime, FadeTime))
				needRefresh = true;

			if (shipStatus.ToDestroy)
				_DeleteStatus.Add(shipStatus);
		}
		
		foreach (var shipStatus in _DeleteStatus)
		{
			_ShipsStatus.RemoveAll(x => x == shipStatus);
			Destroy(shipStatus.gameObject);
		}

		_DeleteStatus.Clear();
		
		// Switching the LayoutGroup off and on makes it lay its children out again after marker
		// sizes changed.
		if (needRefresh)
		{
			// update ui
			LayoutGroup.enabled = false;
			LayoutGroup.enabled = true;
		}
	}

	/// <summary>
	/// Orders living ships before dead ones, since false sorts before true, then by ship type, then
	/// by instance id.
	/// </summary>
	private class ShipComparerWithDeath : IComparer<ShipStatusData>
	{
		public int Compare(ShipStatusData a, ShipStatusData b)
		{
			if (a.IsDead.CompareTo(b.IsDead) != 0)
				return a.IsDead.CompareTo(b.IsDead);

			if (a.ShipType.CompareTo(b.ShipType) != 0)
				return a.ShipType.CompareTo(b.ShipType);

			return a.IdShip.CompareTo(b.IdShip);
		}
	}

	/// <summary>
	/// Orders by ship type, then by instance id, regardless of whether the ship is dead.
	/// </summary>
	private class ShipComparer : IComparer<ShipStatusData>
	{
		public int Compare(ShipStatusData a, ShipStatusData b)
		{
			if (a.ShipType.CompareTo(b.ShipType) != 0)
				return a.ShipType.CompareTo(b.ShipType);

			return a.IdShip.CompareTo(b.IdShip);
		}
	}
}
