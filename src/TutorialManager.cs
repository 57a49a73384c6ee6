/*
 * Runs a TutorialContainer's tasks one after another and persists across scene loads.
 * StartTutorial starts task 0 and a coroutine that polls its conditions every 0.1 seconds. The
 * first condition to fire detaches the manager from the whole task and, after that condition's
 * WaitTime, runs its finish actions. NextTask finalizes the task, then starts the next one or
 * raises LastTaskFinished.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TutorialManager : MonoBehaviour{	
	public event EventHandler LastTaskFinished;
	public event EventHandler TaskStarted;
	public GameObject TutorialRootCameraPrefab;
	private UICamera tutorialRootCamera;
	public TutorialContainer Tutorials;
	public int NumberOfEnemies {
		get {
			return Tutorials.Enemies;
		}
	}
	public string TutorialName {
		get {
			return Tutorials.TutorialName;
		}
	}
	private int currentTaskIndex;
	public List<GameObject> TutorialDescriptionPanels = new List<GameObject>();

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public TutorialTask CurrentTask {
		// Valid only while currentTaskIndex is below Tasks.Count; once NextTask passes the last
		// task, this indexer throws.
		get { return Tutorials.Tasks[currentTaskIndex]; }
	}

	protected virtual void OnLastTaskFinished(EventArgs e) {
		var handler = LastTaskFinished;
		if(handler != null) handler(this, e);
	}

	protected virtual void OnTaskStarted(EventArgs e) {
		var handler = TaskStarted;
		if(handler != null) handler(this, e);
	}

	public void StartTutorial() {
		currentTaskIndex = 0;
		StartCurrentTask();
		// Started by name so that StopChecking can stop it with the string overload of
		// StopCoroutine.
		StartCoroutine("CheckCurrentTask");
	}

	private IEnumerator CheckCurrentTask() {
		while(currentTaskIndex < Tutorials.Tasks.Count) {
			Tutorials.Tasks[currentTaskIndex].CheckConditions();
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void StartCurrentTask() {
		Tutorials.Tasks[currentTaskIndex].StartTutorial();
		// Conditions are initialized and begin actions run before the manager subscribes.
		RegisterConditionHandlers();
		OnTaskStarted(new EventArgs());
	}

	private void HandleConditionFulfilled(object sender, EventArgs e) {
		// Detaching first stops repeated polls of a still-true condition, or the task's other
		// conditions, from starting a second finish; RestartCurrentTask reattaches.
		UnregisterConditionHandlers();
		StartCoroutine(FinishConditionAfterTime((TutorialCondition)sender));
	}
	
	private IEnumerator FinishConditionAfterTime(TutorialCondition tutorialCondition){
		yield return new WaitForSeconds(tutorialCondition.WaitTime);
		tutorialCondition.CallFinishActions();
	}
	
	public void UnregisterConditionHandlers() {
		if(currentTaskIndex < Tutorials.Tasks.Count) {
			foreach(var condition in Tutorials.Tasks[currentTaskIndex].Conditions) {
				condition.ConditionFulfilled -= HandleConditionFulfilled;
			}
		}
	}

	private void RegisterConditionHandlers() {
		if(currentTaskIndex < Tutorials.Tasks.Count) {
			foreach(var condition in Tutorials.Tasks[currentTaskIndex].Conditions) {
				condition.ConditionFulfilled += HandleConditionFulfilled;
			}
		}
	}

	public void RestartCurrentTask() {
		RegisterConditionHandlers();
		Tutorials.Tasks[currentTaskIndex].RestartTutorial();
		OnTaskStarted(new EventArgs());
	}

	public void NextTask() {
		Tutorials.Tasks[currentTaskIndex].FinishTutorial();
		currentTaskIndex++;
		// An index equal to Count marks the end, and both the polling loop and the guarded methods
		// test for it.
		if(currentTaskIndex >= Tutorials.Tasks.Count) {
			OnLastTaskFinished(new EventArgs());
			return;
		}
		StartCurrentTask();
	}

	public void FinishTutorial() {
		if(currentTaskIndex < Tutorials.Tasks.Count) {
			Tutorials.Tasks[currentTaskIndex].FinishTutorial();
		}
		StopChecking();
	}

	public GameObject GetTaskDescriptionPanel() {
		return currentTaskIndex < Tutorials.Tasks.Count ? Tutorials.Tasks[currentTaskIndex].TaskDescriptionPanelPrefab : null;
	}

	public UICamera GetTutorialCamera() {
		if(tutorialRootCamera == null) {
			// Created from the prefab on first request and cached; the UICamera comes from the
			// instance's children.
			tutorialRootCamera = (Instantiate(TutorialRootCameraPrefab) as GameObject).GetComponentInChildren<UICamera>();
		}
		return tutorialRootCamera;
	}

	public void StopChecking() {
		StopCoroutine("CheckCurrentTask");
	}
}
