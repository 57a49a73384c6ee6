/*
 * Rubber-bands an AI ship's top speed against the player. Start reads tuning from the current game
 * model, records the base max speed, hooks ModifyMaxSpeedOfMovment into the movement mode's
 * MaxSpeedModifier and starts a check that runs once per second. When a check changes the ship's
 * state, the base speed is written back so the cached max speed is recomputed. The modifier then
 * adds the bonus while Behind, subtracts it while Ahead and passes the value through while Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AiSpeedModifier : MonoBehaviour
{
    private const float CHECK_POSITION_TIME = 1f;

    /// <summary>
    /// The next state depends on the current state as well as the distance, so the state does not
    /// flip back and forth near a threshold.
    /// </summary>
    private enum PositionRelativeToPlayer : byte
    {
        Ahead,
        Close,
        Behind
    }

    private PositionRelativeToPlayer _positionRelativeToPlayer = PositionRelativeToPlayer.Close;

    private float _behindTriggerDistance;
    private float _aheadTriggerDistance;
    private float _closeTriggerDistance;
    private float _speedModifier;
    private Movement _shipMovment;
    private Ship _ship;
    private float _originalCurrentMaxSpeed;

    public Ship Ship;
 
    public Movement ShipMovment
    {
        get
        {
            return _shipMovment;
        }
        set
        {
            _shipMovment = value;
        }
    }


    private PlayerShip _player;

    // Use this for initialization
    void Start()
    {
        // The current game model and its race rules must exist when Start runs.
        SingleplayerMode.AiSpeedModifier aiSpeedModifier = GameManager.Instance.CurrentModel.GetAiSpeedModifier();

        _speedModifier = aiSpeedModifier.AiDistanceSpeedModifier;
        _player = GameManager.Instance.CurrentModel.RaceRules.Player;
        _behindTriggerDistance = aiSpeedModifier.AiBehindTriggerDistance;
        _aheadTriggerDistance = aiSpeedModifier.AiAheadTriggerDistance;
        _closeTriggerDistance = aiSpeedModifier.AiCloseTriggerDistance;

        _originalCurrentMaxSpeed = ShipMovment.mode.ActualCurrentMaxSpeed;

        ShipMovment.mode.MaxSpeedModifier += ModifyMaxSpeedOfMovment;

        StartCoroutine(CheckDistanceToPlayerCorutine());
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    IEnumerator CheckDistanceToPlayerCorutine()
    {
        while (true)
        {
            PositionRelativeToPlayer oldPosition = _positionRelativeToPlayer;
            CheckDistanceToPlayer();

            if (oldPosition != _positionRelativeToPlayer)
            {
                // The base is written back; the modifier applies the new state on the next read.
                ShipMovment.mode.CurrentMaxSpeed = _originalCurrentMaxSpeed;
            }
            yield return new WaitForSeconds(CHECK_POSITION_TIME);
        }
    }

    /// <summary>
    /// Updates _positionRelativeToPlayer from race places and the track distance between the two
    /// ships. A lower place value counts as further ahead. Nothing changes when either ship has no
    /// checkpoint yet, either ship is offroad, or both ships share a place.
    /// </summary>
    void CheckDistanceToPlayer()
    {
        int playerPlace = _player.Stats.Place;
        int shipPlace = Ship.Stats.Place;

        if (GameManager.Instance.CurrentModel.RaceRules is DestructionRace || GameManager.Instance.CurrentModel.RaceRules is MultiplayerDestructionRace)
        {
            playerPlace = _player.Stats.PhysicalPlace;
            shipPlace = Ship.Stats.PhysicalPlace;
        }

        if (_player.Stats.LastCheckpoint == null || Ship.Stats.LastCheckpoint == null || _player.Stats.IsOffroad || Ship.Stats.IsOffroad)
        {
            return;
        }

        if (playerPlace < shipPlace)
        {
            // Once Behind, the ship stays Behind until it is no longer placed behind the player.
            if (_positionRelativeToPlayer == PositionRelativeToPlayer.Behind)
            {
                return;
            }
            // Track distance is the player's offset past its last checkpoint, plus each segment
            // walked back to the ship's checkpoint, minus the ship's offset past its own. Example:
            // player 20 past C3, segments C3-C2 of 100 and C2-C1 of 80, and the ship 5 past C1
            // give 20 + 100 + 80 - 5 = 195.
            float distanceToPlayer = Vector3.Distance(_player.transform.position, _player.Stats.LastCheckpoint.transform.position);

            for (RaceCheckpoint checkpoint = _player.Stats.LastCheckpoint; checkpoint != Ship.Stats.LastCheckpoint; checkpoint = checkpoint.PrevCheckpoint)
            {
                distanceToPlayer += checkpoint.DistanceToPreviousCheckpoint;
            }

            distanceToPlayer = distanceToPlayer - Vector3.Distance(Ship.transform.position, Ship.Stats.LastCheckpoint.transform.position);

            if (distanceToPlayer >= _behindTriggerDistance)
            {
                _positionRelativeToPlayer = PositionRelativeToPlayer.Behind;
            }
            else
            {
                if (_positionRelativeToPlayer == PositionRelativeToPlayer.Ahead)
                {
                    _positionRelativeToPlayer = PositionRelativeToPlayer.Close;
                }
            }
        }
        else if (playerPlace > shipPlace)
        {
            float distanceToPlayer = Vector3.Distance(Ship.transform.position, Ship.Stats.LastCheckpoint.transform.position);

            for (RaceCheckpoint checkpoint = Ship.Stats.LastCheckpoint; checkpoint != _player.Stats.LastCheckpoint; checkpoint = checkpoint.PrevCheckpoint)
            {
                distanceToPlayer += checkpoint.DistanceToPreviousCheckpoint;
            }

            distanceToPlayer = distanceToPlayer - Vector3.Distance(_player.transform.position, _player.Stats.LastCheckpoint.transform.position);

            // Separate thresholds for entering Ahead and falling back to Close give hysteresis. A
            // Behind ship that now leads but is under the ahead threshold becomes Close.
            if (_positionRelativeToPlayer == PositionRelativeToPlayer.Ahead && distanceToPlayer <= _closeTriggerDistance)
            {
                _positionRelativeToPlayer = PositionRelativeToPlayer.Close;
            }
            else if (_positionRelativeToPlayer != PositionRelativeToPlayer.Ahead && distanceToPlayer >= _aheadTriggerDistance)
            {
                _positionRelativeToPlayer = PositionRelativeToPlayer.Ahead;
            }
            else if (_positionRelativeToPlayer == PositionRelativeToPlayer.Behind)
            {
                _positionRelativeToPlayer = PositionRelativeToPlayer.Close;
            }
        }
    }

    /// <summary>
    /// Runs whenever CurrentMaxSpeed recomputes its cache. It refreshes the state first, then
    /// stores the raw value it received as the base that the coroutine writes back, so nitro or
    /// speed-up changes to the raw value are kept. Example: raw 200 with _speedModifier 15 gives
    /// 215 Behind, 185 Ahead and 200 Close.
    /// </summary>
    private float ModifyMaxSpeedOfMovment(float currentMaxValue)
    {
        CheckDistanceToPlayer();
        _originalCurrentMaxSpeed = currentMaxValue;

            if (_positionRelativeToPlayer == PositionRelativeToPlayer.Behind)
            {
                return currentMaxValue + _speedModifier;
            }
            else if (_positionRelativeToPlayer == PositionRelativeToPlayer.Ahead)
            {
                return currentMaxValue - _speedModifier;
            }
            else
            {
                return currentMaxValue;
            }

        
    }

}
