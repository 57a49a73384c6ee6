using System;
using System.Linq;
using UnityEngine;

// Drives a race as the track and the physics engine would: ships reach checkpoints, weapons hit.
public static class RaceKit
{
    public static ARace Rules { get { return GameManager.Instance.CurrentModel.RaceRules; } }

    public static Ship Ship(string name) { return Rules.Ships.First(s => s.name == name); }

    // Loads the model's track (model.loadLevel()) and runs frames until the countdown has let the ships go.
    public static ARace Start(AModeModel model)
    {
        model.loadLevel();
        return Started();
    }

    public static ARace Started()
    {
        RunUntil(() => Rules.Player != null && Rules.Player.IsStarted, 600);
        return Rules;
    }

    public static void RunUntil(Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !done(); i++) EngineHost.RunFrame();
        if (!done()) throw new TimeoutException("race state not reached in " + maxFrames + " frames");
    }

    // The ship flies to the next checkpoint on its route and through its trigger; a frame passes.
    public static void Next(Ship ship)
    {
        RaceCheckpoint last = ship.Stats.LastCheckpoint;
        RaceCheckpoint next = last == null ? Checkpoints().First() : last.NextCheckpoint;
        ship.transform.position = next.transform.position;
        Touch(next, ship);
        EngineHost.RunFrame();
    }

    // Full laps from where the ship is (the start grid lies before checkpoint 0, the finish line).
    public static void Laps(Ship ship, int laps)
    {
        if (ship.Stats.LastCheckpoint == null) Next(ship);
        for (int i = 0; i < laps * RaceScenes.CheckpointCount; i++) Next(ship);
    }

    // The shooter aims at the target and fires rockets (the player through the HUD button, an AI ship by itself),
    // each rocket hitting, until the target is destroyed.
    public static void ShootDown(Ship shooter, Ship target)
    {
        Touch(shooter.ShipFight.aiming, target);
        var player = shooter as PlayerShip;
        for (int i = 0; i < 600 && !target.ShipEnergy.respawns.IsDestroyed; i++)
        {
            if (player != null) UICamera.HostPress(player.Hud.rocketsButton.gameObject, i % 2 == 0);
            EngineHost.RunFrame();
            foreach (Rocket rocket in UnityEngine.Object.FindObjectsOfType<Rocket>()) Collide(rocket, target);
        }
        if (!target.ShipEnergy.respawns.IsDestroyed) throw new TimeoutException(target.name + " not shot down");
    }

    public static RaceCheckpoint[] Checkpoints()
    {
        return UnityEngine.Object.FindObjectsOfType<RaceCheckpoint>().Where(c => !c.isOffroad).OrderBy(c => c.index).ToArray();
    }

    // What the physics engine reports to receiver's scripts: other entered its trigger, or collided with it.
    public static void Touch(Component receiver, Component other)
    {
        receiver.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }

    public static void Collide(Component receiver, Component other)
    {
        receiver.SendMessage("OnCollisionEnter", new Collision
        {
            collider = other.GetComponent<Collider>(),
            rigidbody = other.GetComponent<Rigidbody>(),
            contacts = new[] { new ContactPoint { point = other.transform.position } }
        });
    }
}
