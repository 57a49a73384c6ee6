/*
 * Tutorial action with no members of its own, so executing it runs the empty base method.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockHud : TutorialAction
{
}
