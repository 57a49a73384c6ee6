/*
 * Links a networked object to a race ship and keeps the owner's copy and the other clients' copies
 * in step. On the owner, GetDataToSynchronization packs pose, lap, checkpoint, health, time,
 * velocity, speed, status flags and frags into a 17-value array. On other clients, SynchObject
 * checks the element types and writes the values into a RemoteShip. On the owner, Update turns
 * weapon and shield input into CallRemoteFunction requests. Each request names one of the public
 * methods below and passes the owner's current ammo. CreateShip must run first, because almost
 * every other method reads Ship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class MultiplayerShip : AMultiplayerObject
{
    /// <summary>
    /// Scene checkpoints sorted by index in Awake. SynchObject finds a remote ship's last
    /// checkpoint here by its index.
    /// </summary>
    private RaceCheckpoint[] _checkpoints;

    /// <summary>
    /// Set only by CheckPosition from the server time. It is a separate int, not the float
    /// Ship.Stats.TotalTime.
    /// </summary>
    public int TotalTime { get; private set; }

    public override void RemoteDestroy()
    {

    }

    public override void SynchObject(object[] synchParameters)
    {
        // Only remote copies accept incoming state. The owner's ship is driven locally, and
        // without a ship there is nothing to write into.
        if (IsMyObject || Ship == null)
        {
            Debug.Log(String.Format("Trying to synch own object! {0}:{1}", OwnerId, ObjectId));
            return;
        }

        // Guards every cast below. A short array or a wrong boxed type is logged and dropped
        // instead of throwing InvalidCastException partway through the update.
        if (!HasSynchLayout(synchParameters))
        {
            Debug.Log(String.Format("Malformed synch data for {0}:{1}", OwnerId, ObjectId));
            return;
        }

        ((RemoteShip)Ship).RealPosition = new Vector3((float)synchParameters[0], (float)synchParameters[1],
            (float)synchParameters[2]);
        ((RemoteShip)Ship).RealRotation = Quaternion.Euler((float)synchParameters[3], (float)synchParameters[4],
            (float)synchParameters[5]);
        ((RemoteShip)Ship).Stats.ForceLap((int)synchParameters[6], false);
        //find and set checkpoint
        var checkpoint = _checkpoints.FirstOrDefault(c => c.index == (int)synchParameters[7]);
        // If no checkpoint has the sent index, the ship keeps its current checkpoint.
        if (checkpoint != null) ((RemoteShip)Ship).Stats.ForceCheckpoint(checkpoint);
        ((RemoteShip)Ship).ShipEnergy.HP = (int)synchParameters[8];
        Ship.Stats.TotalTime = (float)synchParameters[9];
        ((RemoteShip)Ship).CurrentVelocity = new Vector3((float)synchParameters[10], (float)synchParameters[11],
            (float)synchParameters[12]);
        ((RemoteShip)Ship).CurrentSpeed = (float)synchParameters[13];
        ((RemoteShip)Ship).IsDestroyed = (bool)synchParameters[14];
        ((RemoteShip)Ship).Stats.IsRaceCompleted = (bool)synchParameters[15];
        ((RemoteShip)Ship).Stats.Frag = (int)synchParameters[16];

        ((RemoteShip)Ship).interpolationTime = 0f;
    }

    /// <summary>
    /// Checks the order that GetDataToSynchronization writes: six floats (position, Euler angles),
    /// three ints (lap, checkpoint index, HP), five floats (total time, velocity, speed), two bools
    /// (destroyed, race completed) and one int (frags). GetType compares exact boxed types, so an
    /// int sent where a float is expected fails instead of converting.
    /// </summary>
    private static bool HasSynchLayout(object[] data)
    {
        var layout = new[]
        {
            typeof(float), typeof(float), typeof(float), typeof(float), typeof(float), typeof(float),
            typeof(int), typeof(int), typeof(int),
            typeof(float), typeof(float), typeof(float), typeof(float), typeof(float),
            typeof(bool), typeof(bool), typeof(int)
        };
        // Arrays longer than the layout are accepted, and their extra elements are ignored.
        if (data == null || data.Length < layout.Length) return false;
        for (int i = 0; i < layout.Length; i++)
        {
            if (data[i] == null || data[i].GetType() != layout[i]) return false;
        }
        return true;
    }

    /// <summary>
    /// Builds the snapshot that HasSynchLayout and SynchObject read by position, so any change to
    /// the order or types here must be made in all three. Rotation goes out as Euler angles, and
    /// the receiver rebuilds it with Quaternion.Euler.
    /// </summary>
    protected override object[] GetDataToSynchronization()
    {
        var ret = new List<object>();
        ret.Add(Ship.transform.position.x);
        ret.Add(Ship.transform.position.y);
        ret.Add(Ship.transform.position.z);
        var euler = Ship.transform.rotation.eulerAngles;
        ret.Add(euler.x);
        ret.Add(euler.y);
        ret.Add(euler.z);
        ret.Add(Ship.Stats.Lap);
        // Sends 0 before any checkpoint is passed. The receiver then forces whichever checkpoint
        // has index 0, if one exists.
        ret.Add(Ship.Stats.LastCheckpoint != null ? Ship.Stats.LastCheckpoint.index : 0);
        ret.Add(Ship.ShipEnergy.HP);
        ret.Add(Ship.Stats.TotalTime);
        ret.Add(Ship.rigidbody.velocity.x);
        ret.Add(Ship.rigidbody.velocity.y);
        ret.Add(Ship.rigidbody.velocity.z);
        ret.Add(Ship.ShipMovement.mode.CurrentSpeed);
        ret.Add(Ship.ShipEnergy.respawns.IsDestroyed);
        ret.Add(Ship.Stats.IsRaceCompleted);
        ret.Add(Ship.Stats.Frag);
        return ret.ToArray();
    }

    public override bool Synchronize
    {
        get { return true; }
    }

    /// <summary>
    /// Caches the checkpoints once, when the component wakes, so SynchObject can look them up
    /// without searching the scene each time.
    /// </summary>
    private void Awake()
    {
        _checkpoints =
            ((RaceCheckpoint[])FindObjectsOfType(typeof(RaceCheckpoint))).OrderBy(cp => cp.index).ToArray();
    }

    private void Update()
    {
        // Input is forwarded only by the owner of a controllable ship whose rigidbody is not
        // kinematic.
        if (!IsMyObject) return;
        if (Ship == null) return;
        if (Ship.Control == null) return;
        if (Ship.rigidbody.isKinematic) return;
        // The shield needs only stock. Mines and the gun also need no jump in progress and no
        // fight cooldown. Rockets, further down, check jumping but not cooldown.
        if (Ship.Control.shield() && Ship.ShipEnergy.Shields > 0) CallRemoteFunction("UseShield", Ship.ShipEnergy.Shields);
        if (Ship.Control.usingMine() && !Ship.ShipMovement.IsJumping && Ship.ShipFight.mines.Ammo > 0 && !Ship.ShipFight.IsCooldown) CallRemoteFunction("DropMine", Ship.ShipFight.mines.Ammo);
        if (Ship.Control.usingGun() && !Ship.ShipMovement.IsJumping && Ship.ShipFight.gun.Ammo > 0 && !Ship.ShipFight.IsCooldown)
        {
            // When the last aimed target is an Energy, its MultiplayerShip is found by matching
            // ShipEnergy, so the targeted Shoot overload can carry its ids. Otherwise, or when no
            // ship matches, the untargeted overload is used.
            if (Ship.ShipFight.LastAimed is Energy)
            {
                var objects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj is MultiplayerShip).Select(sh => (MultiplayerShip)sh).ToList();
                var aimed = objects.Find(s => s.Ship.ShipEnergy == (Energy)Ship.ShipFight.LastAimed);
                if (aimed != null)
                {
                    CallRemoteFunction("Shoot", aimed.OwnerId, aimed.ObjectId, Ship.ShipFight.gun.Ammo);
                }
                else
                {
                    CallRemoteFunction("Shoot", Ship.ShipFight.gun.Ammo);
                }
            }
            else
            {
                CallRemoteFunction("Shoot", Ship.ShipFight.gun.Ammo);
            }
        }
        if (Ship.Control.usingRockets() && !Ship.ShipMovement.IsJumping && Ship.ShipFight.rockets.Ammo > 0)
        {
            // Rocket targets are matched through the Ship component on the Energy's object. An
            // Energy with no matching MultiplayerShip falls back to an untargeted launch.
            var target = Ship.ShipFight.LastAimed as Energy;
            if (target != null)
            {
                var objects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj is MultiplayerShip).Select(sh => (MultiplayerShip)sh).ToList();
                var shipTarget = objects.Find(s => s.Ship == target.GetComponent<Ship>());
                if (shipTarget != null)
                {
                    CallRemoteFunction("LaunchRocket", shipTarget.OwnerId, shipTarget.ObjectId, Ship.ShipFight.rockets.Ammo);
                }
                else
                {
                    CallRemoteFunction("LaunchRocket", Ship.ShipFight.rockets.Ammo);
                }
            }
            else
            {
                CallRemoteFunction("LaunchRocket", Ship.ShipFight.rockets.Ammo);
            }

        }
    }

    /// <summary>
    /// Assigned by CreateShip and replaced by SwitchToAI.
    /// </summary>
    public Ship Ship { get; protected set; }

    public bool IsAi { get; protected set; }

    /// <summary>
    /// Picks the component by ownership. The owner gets a plain Ship when isAI is set and a
    /// PlayerShip otherwise. Other clients get a RemoteShip that follows synchronized state.
    /// </summary>
    public void CreateShip(int index, int skinIndex, bool isAI)
    {
        var shipObj = GameManager.Instance.ships[index].getMultiplayerShipInstance();
        IsAi = isAI;

        if (IsMyObject)
        {
            if (isAI)
            {
                Ship = shipObj.AddComponent<Ship>();
            }
            else
            {
                Ship = shipObj.AddComponent<PlayerShip>();
            }
        }
        else
        {
            Ship = shipObj.AddComponent<RemoteShip>();
            ((RemoteShip)Ship).interpolationStep = 0.5f;

            Ship.ShipEnergy.ForceHPMode = true;
            //add infinite ammo for remote ships
            if (!IsAi)
            {
                // Remote human ships start with a very large stock, so local ammo checks never
                // block replayed actions. UseShield, DropMine, Shoot and LaunchRocket overwrite
                // the count with the owner's value before each use.
                const int mammo = Int32.MaxValue / 2;
                Ship.ShipFight.mines.Ammo = mammo;
                Ship.ShipFight.gun.Ammo = mammo;
                Ship.ShipFight.rockets.Ammo = mammo;
                Ship.ShipEnergy.Shields = mammo;
            }

            Ship.ShipEnergy.respawns.RespawnEvent += () => Debug.Log(String.Format("respawnig multiplayer object {0}:{1}", OwnerId, ObjectId));
        }

        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(shipObj);
    }

    /// <summary>
    /// Adds onto the current values, so a second call applies the bonuses again. The small-points
    /// bonus applies only to a PlayerShip, and adMaxSpeed raises all three speed caps by the same
    /// amount.
    /// </summary>
    public void InitUpgrades(float adArmorMultip, float adGunDmgMultip, float adMineDmgMultip,
        int adSmallPointsMultip, float adMaxSpeed)
    {
        Ship.ShipEnergy.ArmorMultiplier += adArmorMultip;
        Ship.ShipFight.gun.DamageMultiplier += adGunDmgMultip;
        Ship.ShipFight.mines.DamageMultiplier += adMineDmgMultip;
        if (Ship is PlayerShip)
            ((PlayerShip)Ship).SmallPointsMultiplier += adSmallPointsMultip;
        Ship.ShipMovement.mode.maxSpeed += adMaxSpeed;
        Ship.ShipMovement.mode.maxTriggerSpeed += adMaxSpeed;
        Ship.ShipMovement.mode.maxNitroSpeed += adMaxSpeed;
    }

    public void AddShipToGameOnPosition(int positionIndex)
    {
        GameManager.Instance.CurrentModel.RaceRules.ShipsRoot.setElementToPosition(positionIndex, Ship);
    }

    /// <summary>
    /// Must follow CreateShip. It also subscribes the race rules to this ship's lap changes.
    /// </summary>
    public void InitShip()
    {
        Ship.init(new DifficultLevel());
        Ship.Stats.LapChangeEvent += GameManager.Instance.CurrentModel.RaceRules.lapChanged;
    }

    public void SwitchToAI()
    {
        // Ships that have already finished are left as they are.
        if (Ship.Stats.IsRaceCompleted) return;

        // After the return above, this is simply !IsAi: true only when a human was driving.
        Ship.Stats.WasPlayerDisconnected = !Ship.Stats.IsRaceCompleted && !IsAi;
        var wasDisconected = Ship.Stats.WasPlayerDisconnected;
        IsAi = true;

        // Only the owner swaps components. Other clients just record IsAi.
        if (IsMyObject)
        {
            var shipObj = Ship.gameObject;
            var stats = Ship.Stats;
            var wasStarted = Ship.IsStarted;
            // Stays -1 if the ship is not found in RaceRules.Ships.
            var shipIndex = -1;
            //find ship index
            for (int i = 0; i < GameManager.Instance.CurrentModel.RaceRules.getShipCount(); i++)
            {
                if (Ship == GameManager.Instance.CurrentModel.RaceRules.Ships[i])
                {
                    shipIndex = i;
                    break;
                }
            }

            // The old component is removed at once so the new Ship does not sit beside it. Its
            // stats object is kept in the local stats and put back after init.
            UnityEngine.Object.DestroyImmediate(Ship);

            var movement = shipObj.GetComponent<Movement>();
            // Forced positioning is turned off so movement is simulated locally again.
            if (movement != null) movement.ForcePositionMode = false;

            Ship = shipObj.AddComponent<Ship>();
            var fight = shipObj.GetComponent<Fight>();
            // Fight looks up its owner again so it points at the new Ship component.
            if (fight != null) fight.FindAndSetOwner();

            Ship.ShipEnergy.ForceHPMode = false;

            stats.Owner = Ship;
            stats.IsTimeForced = stats.IsRaceCompleted;
            // Ammo and shields are cleared, which drops any stock the previous component had.
            Ship.ShipFight.mines.Ammo = 0;
            Ship.ShipFight.gun.Ammo = 0;
            Ship.ShipFight.rockets.Ammo = 0;
            Ship.ShipEnergy.Shields = 0;

            // init builds fresh state first; the saved stats, with laps, checkpoints and time, are
            // then restored over it.
            Ship.init(new DifficultLevel());
            Ship.Stats = stats;

            if (shipIndex >= 0 && shipIndex < GameManager.Instance.CurrentModel.RaceRules.Ships.Length)
            {
                GameManager.Instance.CurrentModel.RaceRules.Ships[shipIndex] = Ship;
            }

            GameManager.Instance.CurrentModel.RaceRules.Player.Hud.setCounting(String.Format(LanguageManager.Instance.getValue("disconnectedInGame"), GameManager.Instance.CurrentModel.RaceRules.Ships[shipIndex].name));
            // Restarts the new ship only if the old one had already started.
            if (wasStarted) Ship.start();

            Ship.Stats.WasPlayerDisconnected = wasDisconected;
            // A ship left by a disconnected human is frozen, and enemy info on the HUD is hidden.
            if (wasDisconected)
            {
                Ship.freezeShip();
                GameManager.Instance.CurrentModel.RaceRules.Player.Hud.EnemyInfoController.HideInfos();
            }
        }
    }

    /// <summary>
    /// UseShield, DropMine, Shoot and LaunchRocket are remote-call targets. Each first copies the
    /// owner's count, so every copy uses the same number, and then performs the action.
    /// </summary>
    public void UseShield(int shields)
    {
        Ship.ShipEnergy.Shields = shields; //synchronization of shields ammount
        Ship.ShipEnergy.useShield();
    }

    public void DropMine(int mines)
    {
        Ship.ShipFight.mines.Ammo = mines;
        Ship.ShipFight.dropMine();
    }

    public void Shoot(int ammo)
    {
        Ship.ShipFight.gun.Ammo = ammo;
        Ship.ShipFight.shoot();
    }

    public void LaunchRocket(int ammo)
    {
        Ship.ShipFight.rockets.Ammo = ammo;
        Ship.ShipFight.launchRocket();
    }

    /// <summary>
    /// A ship owned by another client gets the frag through RecivedFrag, which credits it only on
    /// that ship's owning copy. Local ships, and ships not tracked here, are credited directly.
    /// </summary>
    public void SendFragTo(Ship ship)
    {
        var objects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj is MultiplayerShip).Select(sh => (MultiplayerShip)sh).ToList();
        var shipObj = objects.Find(s => s.Ship == ship);
        if (shipObj != null && !shipObj.IsMyObject)
        {
            CallRemoteFunction("RecivedFrag", shipObj.OwnerId, shipObj.ObjectId);
        }
        else
        {
            ship.Stats.AddFrag();
        }
    }

    public void RecivedFrag(int ownerId, int objectId)
    {
        var ship = (MultiplayerShip)GameManager.Instance.server.MultiplayerGame.MultiplayerObjects
            .Where(obj => obj is MultiplayerShip)
            .First(obj => obj.OwnerId == ownerId && obj.ObjectId == objectId);
        // Only the owning client's copy adds the frag, so across clients it is counted once.
        if (ship != null && ship.IsMyObject)
        {
            ship.Ship.Stats.AddFrag();
        }
    }

    /// <summary>
    /// Sends RocketHitTarget to this ship's own object, with the target's ids. Targets that are not
    /// tracked MultiplayerShips send nothing.
    /// </summary>
    public void SendRocketHit(Ship rocketTarget)
    {
        var objects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj is MultiplayerShip).Select(sh => (MultiplayerShip)sh).ToList();
        var shipObj = objects.Find(s => s.Ship == rocketTarget);
        if (shipObj != null)
        {
            GameManager.Instance.server.MultiplayerGame.RPC(OwnerId, ObjectId, "RocketHitTarget", shipObj.OwnerId, shipObj.ObjectId);
        }
    }

    /// <summary>
    /// Looks for a rocket fired by this ship at that target's Energy and destroys it through
    /// MultiDestroy. If no rocket matches, nothing happens.
    /// </summary>
    public void RocketHitTarget(int rocketTargeOwnertId, int rocketTargetObjectId)
    {
        var target = ((MultiplayerShip)GameManager.Instance.server.MultiplayerGame.MultiplayerObjects
            .Find(obj => obj.OwnerId == rocketTargeOwnertId && obj.ObjectId == rocketTargetObjectId)).Ship;
        var rockets = UnityEngine.Object.FindObjectsOfType<Rocket>();
        var rocket = rockets.FirstOrDefault(rckt => rckt.Owner == Ship && rckt.Target == target.ShipEnergy);
        if (rocket != null)
        {
            rocket.MultiDestroy(target.ShipEnergy);
        }
    }

    /// <summary>
    /// The targeted variant sent by Update. The lock is re-aimed, and shown, only when the target
    /// changes; the gun then fires with the owner's ammo.
    /// </summary>
    public void Shoot(int ownerId, int objectId, int ammo)
    {
        var energy = ((MultiplayerShip)GameManager.Instance.server.MultiplayerGame.MultiplayerObjects
            .Find(obj => obj.OwnerId == ownerId && obj.ObjectId == objectId)).Ship.ShipEnergy;

        if (energy != Ship.ShipFight.LastAimed)
        {
            Ship.ShipFight.LastAimed = energy;
            Ship.ShipFight.LastAimed.aim(Ship, true); //display lock
        }

        Ship.ShipFight.gun.Ammo = ammo;
        Ship.ShipFight.shoot();
    }

    /// <summary>
    /// Same retargeting as the targeted Shoot, applied to rockets.
    /// </summary>
    public void LaunchRocket(int ownerId, int objectId, int ammo)
    {
        var energy = ((MultiplayerShip)GameManager.Instance.server.MultiplayerGame.MultiplayerObjects
            .Find(obj => obj.OwnerId == ownerId && obj.ObjectId == objectId)).Ship.ShipEnergy;

        if (energy != Ship.ShipFight.LastAimed)
        {
            Ship.ShipFight.LastAimed = energy;
            Ship.ShipFight.LastAimed.aim(Ship, true); //display lock
        }

        Ship.ShipFight.rockets.Ammo = ammo;
        Ship.ShipFight.launchRocket();
    }

    /// <summary>
    /// Marks the race completed with a forced time. The owner also shares its time through
    /// TimeShared and, after a one-second coroutine, sends PositionConfirmed.
    /// </summary>
    public void CheckPosition(int serverTime)
    {
        TotalTime = serverTime;

        Debug.Log("Ship: " + Ship.name + " time: " + Ship.Stats.TotalTime);

        Ship.Stats.TotalTime = Ship.Stats.TotalTime;
        Ship.Stats.IsRaceCompleted = true;
        Ship.Stats.IsTimeForced = true;

        if (IsMyObject)
        {
            CallRemoteFunction("TimeShared", OwnerId, ObjectId, Ship.Stats.TotalTime);

            StartCoroutine(ConfirmPosition());
        }
    }

    /// <summary>
    /// On other clients, finishes the ship with the shared time and forces its lap one past the
    /// last. For example, a 3-lap race becomes lap 4.
    /// </summary>
    public void TimeShared(int ownerId, int objectId, float time)
    {
        if (!IsMyObject)
        {
            var ship = ((MultiplayerShip)GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Find(obj => obj.OwnerId == ownerId && obj.ObjectId == objectId)).Ship;
            Debug.Log("Ship " + ship.name + " ended with time: " + time);
            ship.Stats.IsTimeForced = true;
            ship.Stats.TotalTime = time;
            ship.Stats.IsRaceCompleted = true;
            ship.Stats.ForceLap(GameManager.Instance.CurrentModel.RaceRules.LapPerRace + 1, true);
        }
    }

    /// <summary>
    /// Only the local player's own ship reports its place as confirmed to the race rules.
    /// </summary>
    public void PositionConfirmed()
    {
        if (IsMyObject && GameManager.Instance.CurrentModel.RaceRules.Player == Ship)
        {
            GameManager.Instance.CurrentModel.RaceRules.PlaceConfirmed();
        }
    }

    public void SetShipName(string name)
    {
        Ship.name = name;
        // The local player's ship skips the nickname label.
        if (Ship is PlayerShip) return;
        Ship.PlayerNick.setText(name);
    }

    public void SetPlayerGameCenterPhoto(string playerGamecenterId)
    {
        if (IsMyObject || !GameManager.Instance.multiplayer.UseGameCenter) return;

        Debug.Log("Gamecenter profile load requested!");
        // The handler is declared as null first so the lambda can unsubscribe itself. It stays
        // subscribed until data for the requested id arrives.
        Action<string, bool, Texture2D> loaded = null;
        loaded = (playeId, hasPhoto, photo) => {
            Debug.Log("Gamecenter profile loaded!");
            if (playeId.Equals(playerGamecenterId))
            {
                GameManager.Instance.multiplayer.GameCenter.PlayerDataLoadedEvent -= loaded;
                if (hasPhoto)
                {
                    Ship.PlayerNick.SetPlayerPhoto(photo);
                }
             }
        };
        GameManager.Instance.multiplayer.GameCenter.PlayerDataLoadedEvent += loaded;
        GameManager.Instance.multiplayer.GameCenter.LoadPlayerPhoto(playerGamecenterId);
    }

    /// <summary>
    /// The one-second wait spaces PositionConfirmed after the TimeShared call sent just before it.
    /// </summary>
    private IEnumerator ConfirmPosition()
    {
        yield return new WaitForSeconds(1f);
        CallRemoteFunction("PositionConfirmed");
    }
}
