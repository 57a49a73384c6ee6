/*
 * One tutorial step, made of begin actions, conditions and a description panel name. StartTutorial
 * initializes every condition before running the begin actions, and RestartTutorial finalizes the
 * conditions and then starts again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialTask{
	public string name = string.Empty;
	public List<TutorialAction> OnBeginActions = new List<TutorialAction>();
	public List<TutorialCondition> Conditions = new List<TutorialCondition>();
	public string TaskDescriptionPanelName = string.Empty;
	
	public GameObject TaskDescriptionPanelPrefab {
		get {
			// Matches panels by exact GameObject name in the manager's list; Find yields null when
			// none matches.
			return GameManager.Instance.TutorialManager.TutorialDescriptionPanels.Find(gObj => gObj.name.Equals(TaskDescriptionPanelName));
		}
	}

	public void StartTutorial() {
		foreach(var condition in Conditions) {
			condition.InitializeCondition();
		}

		foreach(var onBeginAction in OnBeginActions) {
				onBeginAction.Execute();
		}
	}

	public void FinishTutorial() {
		foreach(var condition in Conditions) {
			condition.FinalizeCondition();
		}
	}

	public void RestartTutorial() {
		FinishTutorial();
		StartTutorial();
	}

	public void CheckConditions() {
		foreach(var condition in Conditions) {
			condition.CheckCondition();
		}
	}
}
