/*
 * Tutorial action without overrides, so Execute does nothing beyond the base method.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockNitoHud : TutorialAction
{
}
