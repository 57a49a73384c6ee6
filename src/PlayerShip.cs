/*
 * Specializes the generic ship for the local player: it creates the camera and HUD, then wires the
 * ship's energy, movement, weapon and race-stat events to HUD labels, button visibility, camera
 * effects, vibration and achievement counters. initPlayersGUI must run before InitHUD, since
 * InitHUD subscribes to and writes through the cam and hud it creates. InitHUD must also run
 * before Update or addSmallPoints touch hud. start records the enemy ships for the distinct-kill
 * count that DestroyedEnemyShip then consumes. Each frame, Update refreshes the time and speed
 * readouts and polls the pause key of the active control type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///  Represents ship which is controlled by player.
/// </summary>
public class PlayerShip : Ship
{

    /// <summary>
    /// Localization key for the kill message. The looked-up text is used as a format template that
    /// receives the enemy name and the localized weapon name.
    /// </summary>
    private const string PlayerDestoyedShip = "playerDestroyedShip";

    #region Fields
    protected RaceCamera cam;
    protected HUD hud;
    protected QuickMenu qMenu;
    private Race race;
    /// <summary>
    /// Enemies this player has not destroyed yet, filled by start. Each removal counts one kill
    /// toward SerialKiller, so killing the same ship again after it respawns counts only once.
    /// </summary>
    private List<Ship> _shipsNotYetDestroyedByPlayer = new List<Ship>();

    public int SmallPoints { get { return smallPoints; } }

    public int SmallPointsMultiplier { get { return smallPointsMultiplier; } set { smallPointsMultiplier = value; } }

    protected int smallPoints;
    /// <summary>
    /// Starts at 1 so points are added unscaled until something sets SmallPointsMultiplier.
    /// </summary>
    protected int smallPointsMultiplier = 1;

    // screen display controll
    protected QuickRespawnPanel respawnPanel;
    #endregion

    #region init
    /// <summary>
    /// Initialize Player GUI.
    /// </summary>
    /// <param name="camPrefab">Player GUI's camera prefab.</param>
    /// <param name="hudPrefab">Player GUI's HUD prefab.</param>
    public void initPlayersGUI(RaceCamera camPrefab, HUD hudPrefab)
    {
        // Both objects are spawned and kept here; InitHUD relies on them, so it must be called
        // after this method.
        cam = Instantiate(camPrefab) as RaceCamera;
        hud = Instantiate(hudPrefab) as HUD;
        qMenu = hud.QuickMenu;

        // Shield alarm display only for Player - do not changed sound and smoke on race_ui for other ships
        shipEnergy.markers.IsPlayer = true;
        // Only the player's markers are flagged, so the shield alarm sound and smoke stay off for
        // other ships.
        shipEnergy.shieldMarkers.IsPlayer = true;
    }

    #endregion

    #region Interface

    public void InitHUD()
    {
        race = FindObjectOfType<Race>();
        cam.setFollowedObject(transform);
        control.setHud(hud);
        // The settings object outlives this ship, so OnDestroy removes this handler again.
        GameManager.Instance.settings.OnControlChangeEvent += setControls;

        // EVENTS for HUD
        shipEnergy.IsPlayer = true;

        shipEnergy.ShieldAmountEvent += hud.shieldButton.setText;
        shipEnergy.ShieldAmountEvent += (int amount) => { hud.HideShieldButton(amount <= 0); };
        hud.energyBar.MaxValue = shipEnergy.maxHealth;
        shipEnergy.OnHealthEvent += hud.setEnergy;
        shipEnergy.OnHealthEvent += CheckDamage;

        shipMovement.mode.NitroAmountEvent += hud.nitroButton.setText;
        shipFight.rockets.AmmoChangeEvent += hud.rocketsButton.setText;
        shipFight.gun.AmmoChangeEvent += hud.gunButton.setText;
        shipFight.mines.AmmoChangeEvent += hud.minesButton.setText;

        shipMovement.mode.NitroAmountEvent += (int amount) => { hud.HideNitroButton(amount <= 0); };
        shipFight.rockets.AmmoChangeEvent += (int amount) => { hud.HideRocketButton(amount <= 0); };
        shipFight.gun.AmmoChangeEvent += (int amount) => { hud.HideGunButton(amount <= 0); };
        shipFight.mines.AmmoChangeEvent += (int amount) => { hud.HideMinesButton(amount <= 0); };

        //Achievments increments
        int currentNitros = shipMovement.mode.Nitros;
        // Each counter lambda keeps the last seen amount in a captured local and counts a use only
        // when the amount drops. For example, gun ammo going from 5 to 4 adds one use, while a
        // pickup raising it to 7 adds none and just updates the stored value.
        shipMovement.mode.NitroAmountEvent += (int amount) =>
                                              {
                                                  if (amount < currentNitros)
                                                      GameManager.Instance.AchievementManager.Nitroglycerine.Used++;
                                                  currentNitros = amount;
                                              };
        int currentGun = shipFight.gun.Ammo;
        shipFight.gun.AmmoChangeEvent += (int amount) =>
                                              {
                                                  if (amount < currentGun)
                                                      GameManager.Instance.AchievementManager.Gunslinger.Used++;
                                                  currentGun = amount;
                                              };
        int currentRockets = shipFight.rockets.Ammo;
        shipFight.rockets.AmmoChangeEvent += (int amount) =>
                                              {
                                                  if (amount < currentRockets)
                                                      GameManager.Instance.AchievementManager.Rocketman.Used++;
                                                  currentRockets = amount;
                                              };
        int currentMines = shipFight.mines.Ammo;
        shipFight.mines.AmmoChangeEvent += (int amount) =>
                                              {
                                                  if (amount < currentMines)
                                                      GameManager.Instance.AchievementManager.MrDynamite.Used++;
                                                  currentMines = amount;
                                              };

        shipFight.mines.UsedEvent += (destroyer) => { hud.ShowMinePlaced(); };

        stats.LapChangeEvent += hudLapChanger;
        stats.PlaceChangeEvent += hudPlaceChanger;

        cam.followedObject = transform;
        shipMovement.mode.MovementChangeEvent += cam.changeFov;
        shipMovement.mode.MovementChangeEvent += MoveTypeChanged;

        // The events fire only on later changes, so the current values are pushed once here to
        // fill the HUD and to hide empty buttons from the start.
        hud.shieldButton.setText(string.Format("{0}", shipEnergy.Shields));
        hud.setEnergy(shipEnergy.HP);
        hud.nitroButton.setText(string.Format("{0}", shipMovement.mode.Nitros));
        hud.rocketsButton.setText(string.Format("{0}", shipFight.rockets.Ammo));
        hud.gunButton.setText(string.Format("{0}", shipFight.gun.Ammo));
        hud.minesButton.setText(string.Format("{0}", shipFight.mines.Ammo));

        hud.HideShieldButton(shipEnergy.Shields <= 0);
        hud.HideNitroButton(shipMovement.mode.Nitros <= 0);
        hud.HideRocketButton(shipFight.rockets.Ammo <= 0);
        hud.HideGunButton(shipFight.gun.Ammo <= 0);
        hud.HideMinesButton(shipFight.mines.Ammo <= 0);

        OnDestroyEvent += (ship) =>
                          {
                              // The handler receives the destroyed ship, so it reacts only when
                              // that ship is this one.
                              if (ship == this)
                              {
                                  // Tutorial races show no respawn panel. Otherwise the quick
                                  // panel, when one was found, appears after the respawn delay,
                                  // and the HUD's own panel appears at once when it was not.
                                  if (!(GameManager.Instance.CurrentModel.RaceRules is TutorialRace))
                                  {
                                      // respawnPanel is assigned at the end of InitHUD, so it is
                                      // read when the event fires, not when the handler is
                                      // subscribed.
                                      if (null != respawnPanel)
                                      {
                                          StartCoroutine(ShowQuickRespawnDelayed());
                                      } else
                                      {
                                          hud.ShowRespawnPanel();
                                      }
                                  }
                                  GA.API.Design.NewEvent("Player Died", GameManager.Instance.CurrentModel.CurentTrackIndex,
                                                            transform.position);
                                  if (GameManager.Instance.settings.IsVibration)
                                  {
                                      Handheld.Vibrate();
                                  }
                                  cam.Shake();
                              }
                          };

        // The camera shakes on any collision while in NITRO or SPEEDUP mode, or on contact with a
        // rocket or either mine type. The next handler vibrates only for those weapon contacts,
        // and only when vibration is enabled.
        shipMovement.ColisionEnter += (sender, e) =>
                                      {
                                          if (shipMovement.mode.MType == MovementSpeedMode.MovementType.NITRO
                                              || shipMovement.mode.MType == MovementSpeedMode.MovementType.SPEEDUP
                                              || e.Other.gameObject.GetComponent<Rocket>() != null
                                              || e.Other.gameObject.GetComponent<TrackMine>() != null
                                              || e.Other.gameObject.GetComponent<Mine>() != null)
                                          {
                                              cam.Shake();
                                          }
                                      };

        shipMovement.ColisionEnter += (sender, e) =>
                                      {
                                          if (e.Other.gameObject.GetComponent<Rocket>() != null
                                              || e.Other.gameObject.GetComponent<TrackMine>() != null
                                              || e.Other.gameObject.GetComponent<Mine>() != null)
                                          {
                                              if (GameManager.Instance.settings.IsVibration)
                                              {
                                                  Handheld.Vibrate();
                                              }
                                          }
                                      };

        respawnPanel = FindObjectOfType<QuickRespawnPanel>();
    }

    private IEnumerator ShowQuickRespawnDelayed()
    {
        // Waits shipEnergy.respawnDelayTime seconds of scaled game time before showing the panel.
        yield return new WaitForSeconds(shipEnergy.respawnDelayTime);
        respawnPanel.ShowRespawnPanel();
    }

    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameManager.Instance.settings.OnControlChangeEvent -= setControls;
    }

    #region mono

    protected override void Update()
    {
        base.Update();
        // The readouts update only once the race has started, while base.Update still runs every
        // frame.
        if (!isStarted)
            return;
        hud.totalTimeLabel.setText(stats.getFormattedTotalTime());
        hud.lapTimeLabel.setText(stats.getFormattedLapTime());
        // Speed is shown against half of maxTriggerSpeed, both truncated to whole numbers. A
        // velocity magnitude of 37.8 with maxTriggerSpeed 80 passes 37 and 40.
        hud.setSpeed((int)rigidbody.velocity.magnitude, (int)(shipMovement.mode.maxTriggerSpeed / 2.0f));

		// Temporary GoBack Hack for menu Pause - show QuickMenu only on Key Pressed - because of input limitation need to process button test
        if ((control is PadControllerControl && Input.GetKeyDown(KeyCode.JoystickButton7))
			|| (control is MobaIOsControllerControl && Input.GetKeyDown(KeyCode.Joystick1Button0))
			|| (control is KeyboardControl && Input.GetKeyDown(KeyCode.Escape)))
		{
			// Each control type has its own pause key, and only the key matching the current
			// control instance triggers the pause.
			hud.ForcePause();
		}
    }
    #endregion

    #region Pickable

    /// <summary>
    /// Add counted small point.
    /// </summary>
    /// <param name="points">Small points to add.</param>
    public void addSmallPoints(int points)
    {
        // The multiplier applies on each call, so with a multiplier of 2, adding 5 points adds 10.
        // The label uses the D4 format, so a total of 42 reads 0042.
        smallPoints += SmallPointsMultiplier * points;
        hud.smallPointsLabel.setText(smallPoints, "{0:D4}");
    }

    #endregion

    public RaceCamera Cam { get { return cam; } }

    public HUD Hud { get { return hud; } }

    #region hud

    /// <summary>
    /// hud change for lap
    /// </summary>
    /// <param name="lap">current player´s lap number</param>
    private void hudLapChanger(int lap, Ship owner)
    {
        // Lap numbers above the race's lap count are not shown. With 3 laps, crossing the line
        // after the last one raises the lap to 4, but the label keeps showing 3.
        if (lap <= GameManager.Instance.CurrentModel.RaceRules.LapPerRace)
            hud.currentLapLabel.setText(lap);
    }

    /// <summary>
    /// hud change for place
    /// </summary>
    /// <param name="pos">device displays pos</param>
    private void hudPlaceChanger(int pos, Ship owner)
    {
        // In destruction races the passed position is ignored, and the race recomputes all
        // positions and updates the HUD itself. When no Race was found, the plain position is
        // shown.
        if (race != null && GameManager.Instance.CurrentModel.RaceRules is DestructionRace)
        {
            race.ForceUpdateShipPositionsAndUpdateOnHUD();
        } else
        {
            hud.currentPositionLabel.setText(pos);
        }
    }

    #endregion

    #region set Controls

    private void setControls(IControl control)
    {
        // Called through the settings event when the player switches control scheme. The new
        // control has to be given the HUD, as InitHUD did for the first one.
        this.control = control;
        this.control.setHud(hud);
    }
    #endregion

    public QuickMenu QMenu { get { return qMenu; } }

    private void CheckDamage(int currentHP)
    {
        // Critical means above zero and at or below the EnergyDamageLevel share of max health.
        // With a level of 0.25 and max health 100, HP from 1 to 25 is critical, while 0 switches
        // the effects off.
        bool isCriticalHPLevel = currentHP <= GameManager.Instance.EnergyDamageLevel * shipEnergy.maxHealth && currentHP > 0;
        ShowCriticalLevelEffects(isCriticalHPLevel);
    }

    public void ShowCriticalLevelEffects(bool isCriticalHPLevel)
    {
        if (shipEnergy != null && shipEnergy.DamageSmokeEffect != null)
        {
            shipEnergy.DamageSmokeEffect.SetActive(isCriticalHPLevel);
        }

        // The alarm is toggled only while sound is on; with sound off, its enabled state is left
        // as it was.
        if (shipEnergy != null && shipEnergy.alarmAudioSource != null && GameManager.Instance.settings.IsSoundOn)
        {
            shipEnergy.alarmAudioSource.enabled = isCriticalHPLevel;
        }

        if (hud)
        {
            hud.FlashEnergyBar(isCriticalHPLevel);
        }
    }

    public override void respawn()
    {
        base.respawn();
        hud.HideRespawnPanel();
    }

    private void MoveTypeChanged(MovementSpeedMode.MovementType movement)
    {
        // The speed bar flashes in any mode other than NORMAL, and the brake button is hidden
        // whenever movement reports that it cannot brake.
        hud.FlashSpeedBar(movement != MovementSpeedMode.MovementType.NORMAL);
        hud.HideBreakButton(!ShipMovement.CanBrake());
    }

    public override void destroyShip()
    {
        EventSoundManager.Instance.playEliminated();
        rigidbody.isKinematic = true;
        // Reading TotalTime and writing it back stores the current elapsed time and sets the
        // forced flag, so the race time stops advancing from here on.
        Stats.TotalTime = Stats.TotalTime;
        canRespawn = false;        
    }

    public override void start()
    {
        base.start();

        // Resets the distinct-kill counter and builds the list of enemies that can still count
        // toward it, leaving out every PlayerShip.
        GameManager.Instance.AchievementManager.SerialKiller.CurrentKilled = 0;
        foreach (Ship ship in GameManager.Instance.CurrentModel.RaceRules.Ships.Where(sh => !(sh is PlayerShip)))
        {
            _shipsNotYetDestroyedByPlayer.Add(ship);
        }
        GA.API.Design.NewEvent(String.Format("Controll Scheme {0} Used", GameManager.Instance.settings.CurrentControlScheme.Name));

        if (GameManager.Instance.CurrentModel is GhostModel)
        {
            gameObject.GetComponentInChildren<AimSystem>().AimEnabled = false;
        }
    }

    public override void DestroyedEnemyShip(Ship Enemy, string weaponName)
    {
        EventSoundManager.Instance.playContestantEliminated();
        // Kill points go through addSmallPoints, so the multiplier applies and the label updates
        // before the base handling runs.
        addSmallPoints(GameManager.Instance.player.smallPointsPerKill);

        base.DestroyedEnemyShip(Enemy, weaponName);

        // Only the first kill of each listed enemy counts toward SerialKiller, because removing it
        // makes later kills of the same ship skip this step.
        if (_shipsNotYetDestroyedByPlayer.Contains(Enemy))
        {
            GameManager.Instance.AchievementManager.SerialKiller.CurrentKilled++;
            _shipsNotYetDestroyedByPlayer.Remove(Enemy);
        }

        // Gunman and Hector kill counts grow only in career races.
        if (GameManager.Instance.CurrentModel is CareerModel)
        {
            GameManager.Instance.AchievementManager.Gunman.KilledEnemies++;
            GameManager.Instance.AchievementManager.Hector.KilledEnemies++;
        }

        hud.ShowPlayerDestroyedEnemy(String.Format(LanguageManager.Instance.getValue(PlayerDestoyedShip), Enemy.name,
                                             LanguageManager.Instance.getValue(weaponName)));        
    }
}
