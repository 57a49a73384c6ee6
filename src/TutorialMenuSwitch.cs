/*
 * Decides at start-up whether to run the tutorial: only when the deploy type equals deployTutorial
 * and the saved WasTutorialPlayed flag is false.
 */
using System;
using UnityEngine;

public class TutorialMenuSwitch : MonoBehaviour
{
    public GameObject menuPrefab;
    public GameObject garagePrefab;
    public GameType deployTutorial = GameType.WorldPaid;

    private void Awake()
    {
        if (GameManager.Instance.GameDeployType != this.deployTutorial)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            bool skipTutorial =  PreferencesWrapper.loadBoolPropery("WasTutorialPlayed", false);

            // This only matters when deployTutorial is ChinaF2P, since other types already left at
            // the first check.
            skipTutorial |= GameType.ChinaF2P == GameManager.Instance.GameDeployType;

            if (!skipTutorial)
            {
                 // The flag is saved before setup, so the tutorial isn't offered again on a later
                 // run.
                 PreferencesWrapper.savePropery("WasTutorialPlayed", true);
                this.menuPrefab.SetActive(false);
                // The field now holds the new instance; the rotator turns its TransformToRotate,
                // and ShipModels needs at least seven entries.
                this.garagePrefab = (GameObject) UnityEngine.Object.Instantiate(this.garagePrefab);
                Garage garage = this.garagePrefab.GetComponent<Garage>();
                CameraRotator cameraRotator = this.gameObject.GetComponentInChildren<CameraRotator>();
                cameraRotator.TransformToRotate = garage.TransformToRotate;
                garage.ShipModels[6].SetActive(true);
            }
            else
                this.gameObject.SetActive(false);
        }
    }
}
