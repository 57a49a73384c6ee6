/*
 * Declares no members, so executing it runs the empty TutorialAction.Execute.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockMinesHud : TutorialAction
{
}
