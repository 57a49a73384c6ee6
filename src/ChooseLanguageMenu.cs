/*
 * Mutes sound and vibration temporarily while the language menu is up. In the ChinaF2P deployment,
 * Awake records the language as already selected and starts the game straight away.
 */
using UnityEngine;

public class ChooseLanguageMenu : MonoBehaviour
{
    public int chosenLanguage;

    public int WORLD_DEPLOY_TAG = 4;    
    public int JP_RUS_DEPLOY_TAG = 10;

    public int deploySetting = 4;

    void Awake() {
        GameManager.Instance.settings.IsSoundTemporaryMuted = true;
        GameManager.Instance.settings.IsVibrationTeporaryOff = true;

        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P) {
            PreferencesWrapper.savePropery("WasLanguageSelected", true);
            GameManager.Instance.StartGame();
        }
    }

	void Start () {
	  
	}
}
