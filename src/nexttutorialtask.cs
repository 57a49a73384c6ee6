/*
 * Action that advances the tutorial manager to its next task.
 */
using System;
using UnityEngine;

[Serializable]
public class NextTutorialTask : TutorialAction
{
    public override void Execute()
    {
        GameManager.Instance.TutorialManager.NextTask();
    }
}
