/*
 * Runs a circular capture zone that a team takes over by holding it alone. Each played frame it
 * gathers the active ships within Radius, counts them per team, and moves TakeoverProgress toward
 * or away from a change of owner. Instances register in the static ControlPoints dictionary under
 * an _ID taken from Name in OnValidate; they register in Awake and are removed in OnDestroy. Only
 * the master client broadcasts owner changes, and SetOwnerTeam and SetProgress let other code
 * write in received state. In the editor, outside play mode, it only pins its position to y = 0.
 */
using System.Collections.Generic;
using System.Linq;
using UI.Markers;
using UnityEngine;

[SelectionBase]
[ExecuteInEditMode]
public class ControlPoint : MonoBehaviour
{
    /// <summary>
    /// Progress per second for each ship driving it; for example, two ships alone in the zone gain
    /// 0.05 * 2 = 0.1 per second, which completes a capture in 10 seconds.
    /// </summary>
    private const float TakeoverSpeed = 0.05f;
    public enum CPName { A, B, C, D, E, F }

    public CPName Name;
    public float Radius = 15f;

    [ReadOnly]
    [SerializeField]
    private int _ID;

    /// <summary>
    /// Cached in Awake, so a change to Radius at run time does not alter detection until a new
    /// instance wakes.
    /// </summary>
    private float _SqrRadius;

    public int Id
    {
        get { return _ID; }
    }

    private int _OwnerTeam = Constants.NeitherTeam;

    public int OwnerTeam
    {
        get { return _OwnerTeam; }
        private set
        {
            // The value is written and sent only on a real change, so assigning the same team
            // again sends no network message.
            if (_OwnerTeam != value)
            {
                _OwnerTeam = value;

                if (PhotonNetwork.isMasterClient)
                    NetworkManagerHelper.SendUpdateControlPointOwner(_ID, value);
            }
        }
    }

    public int TakeoverTeam { get; private set; }

    public float TakeoverProgress { get; private set; }

    private readonly List<ShipController> _InteractingShips = new List<ShipController>();
    /// <summary>
    /// Slot i holds the count for team i + 1, so team ids are treated as 1-based.
    /// </summary>
    private readonly int[] _Interactors = new int[Constants.TeamCount];

    private static readonly Dictionary<int, ControlPoint> _ControlPoints = new Dictionary<int, ControlPoint>();

    public static Dictionary<int, ControlPoint> ControlPoints
    {
        get { return _ControlPoints; }
    }

    public void SetOwnerTeam(int ownerTeamId)
    {
        OwnerTeam = ownerTeamId;
    }

    public void SetProgress(int takeoverTeam, float takeoverProgress)
    {
        TakeoverTeam = takeoverTeam;
        TakeoverProgress = takeoverProgress;
    }

    public ControlPointMarkerProvider MarkerProvider { get; private set; }

    private void Awake()
    {
        _SqrRadius = Radius * Radius;
        // This goes through the setter, but _OwnerTeam already starts as NeitherTeam, so no owner
        // message is sent here.
        OwnerTeam = Constants.NeitherTeam;
        TakeoverTeam = Constants.NeitherTeam;

        // Dictionary.Add throws on a duplicate key, so two points with the same Name (and so the
        // same _ID) cannot both wake.
        ControlPoints.Add(_ID, this);

        MarkerProvider = transform.GetComponentInChildren<ControlPointMarkerProvider>();
    }

    private void OnDestroy()
    {
        ControlPoints.Remove(_ID);
    }

    private void Update()
    {
        if (!Application.isPlaying)
        {
            // Multiplying by (1, 0, 1) zeroes y and keeps x and z.
            transform.position = Vector3.Scale(transform.position, new Vector3(1f, 0f, 1f));
            return;
        }

        UpdateInteractors();
        UpdateTakeover();
    }

    private void UpdateInteractors()
    {
        _InteractingShips.Clear();

        for (int i = 0; i < ShipController.ActiveShips.Count; i++)
        {
            // The distance is measured in full 3D against the squared radius, which avoids a
            // square root.
            if ((ShipController.ActiveShips[i].transform.position - transform.position).sqrMagnitude < _SqrRadius)
                _InteractingShips.Add(ShipController.ActiveShips[i]);
        }

        // A ship whose TeamIndex falls outside 1..TeamCount is counted in _InteractingShips but in
        // no team slot.
        for (int i = 0; i < _Interactors.Length; i++)
            _Interactors[i] = _InteractingShips.Count(a => a.TeamIndex == i + 1);
    }

    private void UpdateTakeover()
    {
        if (_InteractingShips.Count > 0)
        {
            int maxInteractorsTeam = Constants.NeitherTeam;
            int max = 0;

            // The comparison is strict, so on a tie the lower team index stays the leader.
            for (int i = 0; i < _Interactors.Length; i++)
            {
                if (_Interactors[i] > max)
                {
                    maxInteractorsTeam = i + 1;
                    max = _Interactors[i];
                }
            }

            // This is the leader's count minus everyone else's; past the next check all ships
            // belong to the leader, so it equals the ship count. For example, 3 ships against 1
            // gives 2, while 2 against 2 gives 0, and no team is chosen.
            int progressDiff = Mathf.Max(0, max * 2 - _InteractingShips.Count);
            maxInteractorsTeam = progressDiff > 0 ? maxInteractorsTeam : Constants.NeitherTeam;

            // Progress moves only when every ship in the zone belongs to the leading team, so a
            // contested zone freezes its progress.
            if (max == _InteractingShips.Count && maxInteractorsTeam != Constants.NeitherTeam)
            {
                // A new takeover team is picked only from zero progress, and never the current
                // owner.
                if (TakeoverProgress == 0f && maxInteractorsTeam != OwnerTeam)
                    TakeoverTeam = maxInteractorsTeam;

                // Ships of any other team, such as the owner's, push the progress back down. If
                // the owner sits alone at zero, TakeoverTeam is NeitherTeam, the direction is -1,
                // and the clamp holds the progress at 0.
                int takeoverDirection = maxInteractorsTeam == TakeoverTeam ? 1 : -1;
                float delta = TakeoverSpeed * progressDiff * Time.deltaTime;

                TakeoverProgress = Mathf.Clamp01(TakeoverProgress + takeoverDirection * delta);

                // A full bar resets the progress and hands ownership to the leader. The local
                // player earns an achievement only if their ship is inside the zone.
                if (TakeoverProgress == 1f)
                {
                    TakeoverProgress = 0f;
                    TakeoverTeam = Constants.NeitherTeam;
                    OwnerTeam = maxInteractorsTeam;

                    if (_InteractingShips.Find(x => x == ShipController.LocalPlayerShip) != null)
                    {
                        // The count includes the local ship itself, so a result above 1 means a
                        // teammate was also inside.
                        if (_InteractingShips.Count(x => x.TeamIndex == ShipController.LocalPlayerShip.TeamIndex) > 1)
                            PlayerController.LocalPlayer.BattleStats.AddAchievement(AchievementType.AssistCapturePoint);
                        else
                            PlayerController.LocalPlayer.BattleStats.AddAchievement(AchievementType.CapturePoint);
                    }
                }

                // Once the bar is driven back to zero, the team is cleared, so the next team can
                // start a takeover.
                if (TakeoverProgress == 0f)
                    TakeoverTeam = Constants.NeitherTeam;
            }
        }
        else
        {
            // An empty zone decays at the one-ship rate. TakeoverTeam is left unchanged here even
            // when the progress reaches 0.
            TakeoverProgress = Mathf.Clamp01(TakeoverProgress - TakeoverSpeed * Time.deltaTime);
        }
    }

    private void OnValidate()
    {
        // The id follows the enum order, so A is 0 and F is 5.
        _ID = (int) Name;

        // The first two children are scaled to the radius, which needs at least two child
        // transforms.
        transform.GetChild(0).localScale = new Vector3(Radius, 10f, Radius);
        transform.GetChild(1).localScale = new Vector3(Radius, 10f, Radius);
    }
}
