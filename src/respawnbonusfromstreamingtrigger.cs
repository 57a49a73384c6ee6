/*
 * Action that finds a GameObject by streamingTriggerName and reruns the bonus spawning of its
 * StreamingTrigger. It does nothing if the object or component is missing.
 */
using System;
using UnityEngine;

[Serializable]
public class RespawnBonusFromStreamingTrigger : TutorialAction
{
    /// <summary>
    /// Must match an active GameObject's name, because GameObject.Find skips inactive ones.
    /// </summary>
    public string streamingTriggerName;
    
    public RespawnBonusFromStreamingTrigger()
    {

    }

    public override void Execute()
    {
        var streamingTriggerGameObject = GameObject.Find(streamingTriggerName);
        if (streamingTriggerGameObject != null) {
            var streamingTrigger = streamingTriggerGameObject.GetComponent<StreamingTrigger>();
            if (streamingTrigger != null)
            {
                streamingTrigger.RespawnBonus();
            }
        }
    }
}
