/*
 * Drives emissive materials from the playing music's spectrum. Start collects every child material
 * using the "Emissive" shader and starts the UpdateEqualizer coroutine, which every refreshTime
 * seconds reads spectrum samples, turns them into a colour in calculateColor, and pushes that
 * colour plus the player's speed ratio into the materials and, if present and enabled, the Glow11
 * inner strength. The colour cycles through the colors array, and its tuning values come from the
 * current MusicTrack. Turning the equalizer setting off ends the loop, and turning it on starts it
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Equalizer : MonoBehaviour 
{
	[System.Serializable]
	public class ColorLerp
	{
		/// <summary>
		/// Each entry supplies the resting colour, the colour shown on strong frequencies, and how
		/// many seconds the entry stays active before the next one.
		/// </summary>
		public Color32 baseColor;
		public Color32 changeColor;
		public float deltaTime;
	}
	
	public float threshold = 0.75f;		
	public float sensitivity = 4;
	public float frequencyMin = 0;
	public float frequencyMax = 11000;
	public float refreshTime = 0.2f;
	public float glowInnerScale = 1.0f;
	
	public ColorLerp[] colors;
	
	/// <summary>
	/// Buffer filled by GetSpectrumData; its length of 64 sets how many spectrum values are read
	/// each tick.
	/// </summary>
	protected float[] samples = new float[64];
	protected Color32 calculatedColor = new Color32();
	
	protected List<Material> materials = new List<Material>();
	
	/// <summary>
	/// Marks that a sampling loop is already running, so starting the coroutine again does not
	/// enter a second loop.
	/// </summary>
	private bool isCorutineOn = false;
	
	protected ColorLerp currentTo;
	protected Color32 currentFrom;
	protected int index = 0;
	protected float timer = 0.0f;
	
	protected AudioSource music;
	
	private MusicTrack _currentTrack;
	
	/// <summary>
	/// Assigning a different track copies its threshold, sensitivity and frequency band over the
	/// current values; reassigning the same track keeps them.
	/// </summary>
	protected MusicTrack CurrentTrack
	{
		set
		{
			if (_currentTrack != value)
			{
				_currentTrack = value;
				//wartości brane podczas zmiany utworu
				threshold = _currentTrack.threshold;
			    sensitivity = _currentTrack.sensitivity;
				frequencyMin = _currentTrack.frequencyMin;
				frequencyMax =  _currentTrack.frequencyMax;
			}
		}
		get
		{
			return _currentTrack;
		}
	}
	
	// scales val from oldMin-oldMax into the range of newMin-newMax
    private float scaleRange(float val, float oldMin, float oldMax, float newMin, float newMax)
	{
		return (((val / ((oldMax - oldMin) / (newMax - newMin))) + newMin));
	}
	
	protected bool isEqualizerOn;
	// Use this for initialization
	void Start () 
	{
		isEqualizerOn = GameManager.Instance.settings.IsEqualizer;
        GameManager.Instance.settings.OnEqualizerSwitchEvent += equalizerSettings;
        music = MusicPlayer.Instance.audio;
		CurrentTrack = GameManager.Instance.playlist.getCurrentTrack();
		// Colour cycling starts from the first entry, so colors must hold at least one element.
		currentTo = colors[0];
		findEmmisiveShaders();
		StartCoroutine(UpdateEqualizer());

		// Glow11 is optional; useGlow11 stays false when it is missing or disabled, and
		// setEmissiveShaderValues then leaves it alone.
		glow11 = FindObjectOfType(typeof(Glow11.Glow11)) as Glow11.Glow11;
		if (null != glow11 && glow11.enabled)
		{
			useGlow11 = true;
		}
		else
		{
			Debug.Log((null == glow11)?"Nie ma podpietego Glow11 do glownej kamery":"Glow11 jest wylaczony");
		}
	}

	private bool useGlow11 = false;
	private Glow11.Glow11 glow11;

    void OnDestroy()
    {
        GameManager.Instance.settings.OnEqualizerSwitchEvent -= equalizerSettings;
    }
	
	/// <summary>
	/// Handler for the settings switch; clearing isEqualizerOn makes the running loop exit after
	/// its current wait.
	/// </summary>
	private void equalizerSettings(bool isOn)
	{
		isEqualizerOn = isOn;
		if (isOn)
			StartCoroutine(UpdateEqualizer());
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
    protected void findEmmisiveShaders()
    {
		// Includes inactive children, and reading materials gives per-renderer material instances,
		// so the colour changes affect only this object's renderers.
		Renderer[] renders = this.transform.GetComponentsInChildren<Renderer>(true);

		foreach (Renderer re in renders)
		{
		    Material[] materials = re.materials;
		    foreach (Material mat in materials)
		    {
				if (mat && mat.shader && mat.shader.name == "Emissive")
				{
					this.materials.Add(mat);
				}
		    }
		}
    }
	
	public void setEmissiveShaderValues(float intensivity, Color32 color)
	{
		foreach (Material mat in materials)
		{
		    mat.SetFloat("_intensivity", intensivity);
			mat.color = color;
			mat.SetColor("_GlowColor", color);
		}
		if (useGlow11)
		{
			// Glow strength follows the intensity value, kept within 0.01–10; e.g. half speed with
			// glowInnerScale 1 gives 0.5.
			glow11.settings.innerStrength = Mathf.Clamp(intensivity * glowInnerScale,0.01f,10.0f);
		}
	}
	
	/// <summary>
	/// Averages the samples that fall inside the band, with both band limits divided by the clip's
	/// sample rate. For example, 0–11000 at 44100 gives the band 0 to about 0.249, and each sample
	/// inside it is rescaled by scaleRange before summing.
	/// </summary>
	public float calculateFrequency()
	{
		float result = 0.0f;
		// The divider starts at 1, so it ends at one more than the count of matching samples, and
		// an empty band yields 0 without dividing by zero.
		int resultdivider = 1;
		if (null != music.clip)
		{
			foreach (float sample in samples)
			{
				if (sample > frequencyMin/music.clip.frequency && sample < frequencyMax/music.clip.frequency)
				{
					result += scaleRange(sample, frequencyMin/music.clip.frequency, frequencyMax/music.clip.frequency, 0.0f,255.0f);
					resultdivider++;
				}
				
			}
		
			result /= resultdivider;
		}
		return result;
	}

	protected float calculateIntensivity()
	{
		// Speed ratio of the player ship; 0 when there is no player, and up to 1 at max speed.
		PlayerShip ship = LevelLoader.Instance.RaceRules.RaceRules.Player;
		if (ship == null)
			return 0.0f;
		return ship.rigidbody.velocity.magnitude/LevelLoader.Instance.RaceRules.RaceRules.Player.ShipMovement.MaxSpeed;
	}
	
	protected void calculateColor()
	{
	    if (samples != null)
		{
			if (samples.Length > 0)
			{
				float thisTickfrequency = calculateFrequency();

				// After the active entry's deltaTime has passed, the cycle advances to the next
				// entry and wraps to 0 past the end.
				if ((Time.time - timer) >= currentTo.deltaTime)
				{
					index++;
					if (index >= colors.Length)
						index = 0;
					timer = Time.time;
					currentTo = colors[index];
				}

				// Each tick moves currentFrom a refreshTime fraction toward the base colour; e.g.
				// 0.2 closes 20% of the gap per tick.
				calculatedColor = currentFrom = Color32.Lerp(currentFrom,currentTo.baseColor,refreshTime);
		
				if (thisTickfrequency > threshold)
				{
					// Above the threshold the colour is pulled toward changeColor by
					// frequency/sensitivity, clamped to 0–1; e.g. 2 with sensitivity 4 blends
					// halfway.
					calculatedColor = Color32.Lerp(currentFrom,currentTo.changeColor,Mathf.Clamp(thisTickfrequency/sensitivity,0.0f,1.0f));
				}
			}
		}
	}
	
	IEnumerator UpdateEqualizer()
	{
		// Only an instance that finds the flag clear runs the loop.
		if (!isCorutineOn)
		{
			isCorutineOn = true;
			while (isEqualizerOn)
			{
				music.GetSpectrumData(samples, 0, FFTWindow.Rectangular);
				
				calculateColor();
				setEmissiveShaderValues(calculateIntensivity(), calculatedColor);
				yield return new WaitForSeconds(refreshTime);
			}
		}
		isCorutineOn = false;
	}
}
