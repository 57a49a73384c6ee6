/*
 * Declares no members, so executing it runs only the empty base Execute.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockRocketsHud : TutorialAction
{
}
