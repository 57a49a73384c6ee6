/*
 * Scene singleton that, on Awake, creates the cutscene manager and race rules from prefabs and
 * links them through the player HUD's quick shop. In multiplayer, Start resumes the server's event
 * dispatch.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour {
	
	public CutsceneManager cutscenePrefab;
	public Race raceRulesPrefab;
	public QuickShop quickShopPrefab;
	
	
	protected CutsceneManager cutscene;
	protected Race raceRules;
	protected QuickShop quickShop;
	
	static LevelLoader instance = null;

	public static LevelLoader Instance
	{
		get { 
			return instance;
		}
	}
	
	void Awake()
	{
		// Instance stays null until this Awake runs.
		instance = this;
		
		cutscene = Instantiate(cutscenePrefab) as CutsceneManager;
        GameObject race = (Instantiate(raceRulesPrefab) as Race).gameObject;
        // Quality settings apply to the whole instantiated race hierarchy.
        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(race);
        
		// raceRules must already hold the Race here; the field is assigned only through the
		// RaceRules setter.
		quickShop = raceRules.RaceRules.Player.Hud.QuickShop;
        raceRules.QuickShop = quickShop;
        cutscene.QuickShop = quickShop;
        // Lets the race rules react when the cutscene reports it is ready.
        cutscene.OnCutsceneReadyEvent += new CutsceneManager.OnCutsceneReadyHandler(raceRules.setCutsceneReady);
	}
	
	void Start()
	{	
		if (GameManager.Instance.multiplayer.IsActive)
		{
			GameManager.Instance.server.ResumeEventsDispatch();
		}
	}

	public void ShowCutscenes()
	{
		// Only the cutscene field is replaced; the quick shop link and ready-event subscription
		// made in Awake are not repeated.
		cutscene = Instantiate(cutscenePrefab) as CutsceneManager;
	}

	#region Properties
	public CutsceneManager Cutscene {
		get {
			return cutscene;
		}
	}

	public QuickShop QuickShop {
		get {
			return quickShop;
		}
	}

	public Race RaceRules {
		get {
			return raceRules;
		}
		set {
			raceRules = value;
		}
	}
	#endregion
}
