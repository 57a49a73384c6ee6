/*
 * Base for tutorial conditions: subclasses hook game events in InitializeCondition, unhook them in
 * FinalizeCondition and answer IsConditionFulfill. CheckCondition raises ConditionFulfilled every
 * time that answer is true, and CallFinishActions runs the configured actions in list order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialCondition {
	public List<TutorialAction> OnConditionFulfillActions = new List<TutorialAction>();
	public float WaitTime;
    /// <summary>
    /// The field target keeps subscribers out of the binary serialization of the condition.
    /// </summary>
    [field: NonSerialized]
	public event EventHandler ConditionFulfilled;
	public virtual bool IsConditionFulfill() {
		return true;
	}

	// Conditions look scene objects up as a MonoBehaviour would.
	protected static UnityEngine.Object FindObjectOfType(Type type) {
		return UnityEngine.Object.FindObjectOfType(type);
	}

	protected static UnityEngine.Object[] FindObjectsOfType(Type type) {
		return UnityEngine.Object.FindObjectsOfType(type);
	}

	public virtual void InitializeCondition() {
	}

	public virtual void FinalizeCondition() {
	}

	protected virtual void OnConditionFulfilled(EventArgs e) {
		var handler = ConditionFulfilled;
		if(handler != null) handler(this, e);
	}

	public void CheckCondition() {
		if(IsConditionFulfill()) {
			OnConditionFulfilled(EventArgs.Empty);
		}
	}
	
	public void CallFinishActions() {
		foreach (var onConditionFulfillActions in OnConditionFulfillActions) {
			onConditionFulfillActions.Execute();
		}
	}
}
