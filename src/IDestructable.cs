/*
 * A target with hit points that can be damaged, energized, destroyed and aimed at, plus a delegate
 * for reporting it.
 */
using UnityEngine;

public delegate void OnDestroyHandler(IDestructable destroyed);

public interface IDestructable
{
    int HP { get; }

    void takeDamage(IDestroyer destroyer);

    void addEnergy(int energy);

    void destroy();

    void aim(Ship aimer, bool isAimed);

    Transform getTransform();

    bool isAimable();
}
