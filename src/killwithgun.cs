/*
 * Condition fulfilled when a gun hit from the player ship leaves a non-TrackMine target at HP zero
 * or below. Rockets and mines are not watched.
 */
using System;

[Serializable]
public class KillWithGun : TutorialCondition
{
    [NonSerialized]
    private PlayerShip _ship;
    [NonSerialized]
    private bool _killed;

    public override void InitializeCondition()
    {
        _killed = false;
        _ship = (PlayerShip)FindObjectOfType(typeof(PlayerShip));
        _ship.ShipFight.gun.DealtDamadgeEvent += HandleDealtDamadgeEvent;
    }

    public override bool IsConditionFulfill()
    {
        return _killed;
    }

    private void HandleDealtDamadgeEvent(object sender, DamadgeDealtEventArgs e)
    {
        //set flag only if somebody destory nonMine ShipPart
        if (e.Target is TrackMine)
        {
            return;
        }
        // Zero counts as a kill, and so does any negative HP.
        if (e.Target.HP <= 0)
        {
            _killed = true;
        }
    }
}
