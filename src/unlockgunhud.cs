/*
 * Tutorial action with no members of its own, so Execute runs the empty base method.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockGunHud : TutorialAction
{
}
