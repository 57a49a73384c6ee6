/*
 * Base tutorial step whose Execute does nothing; subclasses override it to apply their effect.
 */
using System;

[Serializable]
public class TutorialAction
{
    public virtual void Execute()
    {
    }
}
