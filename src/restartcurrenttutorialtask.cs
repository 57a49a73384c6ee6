/*
 * Action that tells the tutorial manager to restart its current task.
 */
using System;
using UnityEngine;

[Serializable]
public class RestartCurrentTutorialTask : TutorialAction
{
    public override void Execute()
    {
        GameManager.Instance.TutorialManager.RestartCurrentTask();
    }
}
