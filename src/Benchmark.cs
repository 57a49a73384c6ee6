/*
 * Runs a scripted race as a graphics benchmark and picks a quality level from the measured frame
 * rate. Start mutes sound and vibration. On devices below the RAM limit it skips the test and
 * chooses Low; otherwise it switches to High and starts an endless ammo top-up so ships keep
 * firing. Update forces hit and critical-level effects each frame and averages frame rate in
 * half-second intervals after a warm-up. At the end it either applies a level through
 * setQualityevel, which also quits the race, or reruns the test once at Very High via
 * RerunBenchmark.
 */
using System.Text;
using UnityEngine;
using System;
using System.Collections;

public class Benchmark : MonoBehaviour
{
	public FPSCounter FpsCounter;
	public UISlider ProgressBar;
	/// <summary>
	/// Compared with SystemInfo.systemMemorySize, which Unity reports in megabytes.
	/// </summary>
	public int ramLimit = 400;
	public float MinimumFpsForVeryHigh = 30;
	public float MinimumFpsForMedium = 20;
	public float MinimumFpsForHigh = 30;
	public float FpsToTestVeryHigh = 32;
	public float startTimeLength = 5;
	public float fpsBenchmarkTimeLength = 20;
	private float updateInterval = 0.5f;
	
	
	/// <summary>
	/// Sum of the per-interval average frame rates; divided by fpsLoopCounter to get the result.
	/// </summary>
	private float currentFps;
	private int fpsLoopCounter;
	
	private float accum = 0;
	private int frames = 0;
	private float timeleft = 0;
	private float timeLength = 0;
	
	private bool benchmarkEnded;
	
	/// <summary>
	/// Set only during the second, Very High pass, which is judged against MinimumFpsForVeryHigh
	/// instead of the three-way thresholds.
	/// </summary>
	private bool _testingVeryHigh;
	
	private PlayerShip _player;
	
	private void Start()
	{
		GameManager.Instance.settings.IsSoundTemporaryMuted = true;
		GameManager.Instance.settings.IsVibrationTeporaryOff = true;
		RaceSfxPlayer.Instance.StopPlaying();
		Debug.Log(String.Format("Benchmar race. RaceSFXPlayer = {0}",RaceSfxPlayer.Instance));
		Debug.Log("Kilka razy wyrzucilo nulla dla ponizszych obiektow");
		Debug.Log("_player "+((null != _player)?"jest ok":"jest Null-em"));
		if(null != _player)
		{
			Debug.Log(" _player.Hud "+((null != _player.Hud)?"jest ok":"jest Null-em"));
			
		}
		
		PrintSystemInfo();
		Debug.Log ("START BENCHMARK");
		// Low-memory devices take Low at once; benchmarkEnded keeps Update from measuring.
		if(SystemInfo.systemMemorySize<ramLimit)
		{
			Debug.Log("ONLY "+SystemInfo.systemMemorySize+" RAM");
			Debug.Log("quality set to low");
			benchmarkEnded = true;
			setQualityevel(QualityManager.QualityLevel.Low);
		}else
		{
			Debug.Log ("SETTING QUALITY TO HIGH");
			// High is the level the first pass is measured at.
			GameManager.Instance.settings.QualityManager.CurrentQualityLevel = QualityManager.QualityLevel.High;
		}
		_player = GameManager.Instance.CurrentModel.RaceRules.Player;
		StartCoroutine(GiveAmmo());
	}
	
	private void Update()
	{
		if(benchmarkEnded)
			return;
		MakeSpecialEffects();
		timeleft -= Time.deltaTime;
		// Each frame adds its instantaneous frame rate, scaled by timeScale; at 50 ms per frame
		// and timeScale 1 that is 20.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		timeLength += Time.deltaTime;
		
		// Interval ended - add its average FPS and start new interval
		if( timeleft <= 0.0 && timeLength >= startTimeLength)
		{
			// No samples are taken during the first startTimeLength seconds; the first sample then
			// averages every frame counted since the start, since accum is not reset before it.
			currentFps+=accum/frames;
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
			fpsLoopCounter++;
		}
		
		
		// Progress runs from 0 to 1 over fpsBenchmarkTimeLength seconds.
		ProgressBar.sliderValue = timeLength/fpsBenchmarkTimeLength;
		if(timeLength >= fpsBenchmarkTimeLength)
		{
			// Mean of the interval averages; with defaults, intervals from 5 to 20 seconds give
			// about 30 samples.
			float finalFps = currentFps/fpsLoopCounter;
			// Second pass: only Very High or High are possible outcomes.
			if(_testingVeryHigh)
			{
				if(finalFps>=MinimumFpsForVeryHigh)
				{
					Debug.Log ("ACHIEVED "+(finalFps)+" FPS on VH settings");
					Debug.Log ("QUALITY SET TO VERY HIGH");
					setQualityevel(QualityManager.QualityLevel.VeryHigh);
				}else
				{
					Debug.Log ("ACHIEVED "+(finalFps)+" FPS on VH settings");
					Debug.Log("quality set to high");
					setQualityevel(QualityManager.QualityLevel.High);
				}
				return;
			}
			// Stops measuring; RerunBenchmark below is the only branch that turns measuring back
			// on.
			timeLength = 0;
			benchmarkEnded = true;
			// With defaults: under 20 fps gives Low, 20 to under 30 gives Medium, above 32 with
			// Very High enabled starts a second pass, otherwise High; 31 fps therefore gives High.
			if(finalFps<MinimumFpsForMedium)
			{
				Debug.Log("ONLY "+(finalFps)+" FPS");
				Debug.Log ("quality set to low");
				setQualityevel(QualityManager.QualityLevel.Low);
			}else if(finalFps<MinimumFpsForHigh)
			{
				Debug.Log("ACHIEVED "+(finalFps)+" FPS");
				Debug.Log ("quality set to medium");
				setQualityevel(QualityManager.QualityLevel.Medium);
			}else if(finalFps>FpsToTestVeryHigh && GameManager.Instance.VeryHighQualityEnabled)
			{
				Debug.Log ("ACHIEVED "+(finalFps)+" FPS");
				Debug.Log ("Second pass will be started to test very high quality setting");
				RerunBenchmark(QualityManager.QualityLevel.VeryHigh);
			}else
			{
				Debug.Log ("ACHIEVED "+(finalFps)+" FPS");
				Debug.Log("quality set to high");
				setQualityevel(QualityManager.QualityLevel.High);
			}
		}
	}
	
	private void MakeSpecialEffects()
	{
		// Runs every measured frame, so the measured rate includes the HUD hit effect and
		// critical-level effects.
		_player.Hud.HitByGun();
		_player.ShowCriticalLevelEffects(true);
		
	}
	
	/// <summary>
	/// Every 2 seconds adds 100 gun ammo and 10 rockets to every ship in the race, without end.
	/// </summary>
	private IEnumerator GiveAmmo()
	{
		while(true)
		{
			foreach (Ship ship in GameManager.Instance.CurrentModel.RaceRules.Ships)
			{
				ship.ShipFight.gun.Ammo += 100;
				ship.ShipFight.rockets.Ammo += 10;
			}
			yield return new WaitForSeconds(2);
		}
	}
	
	/// <summary>
	/// Applies the chosen level, stops the ammo top-up, reports the level as a numeric analytics
	/// design event and quits the current model; called once a result is known.
	/// </summary>
	private void setQualityevel(QualityManager.QualityLevel quality)
	{
		StopCoroutine("GiveAmmo");
		MusicPlayer.Instance.PlayedInRace = false;
		GameManager.Instance.settings.QualityManager.CurrentQualityLevel = quality;
		
		GA.API.Design.NewEvent("Quality Level",(float)quality);
		GameManager.Instance.CurrentModel.quit();
	}
	
	/// <summary>
	/// Clears all measurement state so the next frames run a full new pass, including warm-up, at
	/// targetQuality.
	/// </summary>
	private void RerunBenchmark(QualityManager.QualityLevel targetQuality)
	{
		benchmarkEnded = false;
		timeLength = 0;
		timeleft = 0;
		frames = 0;
		accum = 0;
		fpsLoopCounter = 0;
		currentFps = 0;
		if(targetQuality == QualityManager.QualityLevel.VeryHigh)
		{
			_testingVeryHigh = true;
		}else
		{
			_testingVeryHigh = false;
		}
		GameManager.Instance.settings.QualityManager.CurrentQualityLevel = targetQuality;
		
	}
	
	/// <summary>
	/// Logs device, graphics and platform capabilities as a single multi-line log entry.
	/// </summary>
	private void PrintSystemInfo()
	{
		var strSystemInfo = new StringBuilder();
		strSystemInfo.AppendFormat("Device Model: {0}\n", SystemInfo.deviceModel);
		strSystemInfo.AppendFormat("Device Name: {0}\n", SystemInfo.deviceName);
		strSystemInfo.AppendFormat("Device Type: {0}\n", SystemInfo.deviceType);
		strSystemInfo.AppendFormat("Device Unique Identifier: {0}\n", SystemInfo.deviceUniqueIdentifier);
		strSystemInfo.AppendFormat("Graphics Device Id: {0}\n", SystemInfo.graphicsDeviceID);
		strSystemInfo.AppendFormat("Graphics Device Name: {0}\n", SystemInfo.graphicsDeviceName);
		strSystemInfo.AppendFormat("Graphics Device Vendetor: {0}\n", SystemInfo.graphicsDeviceVendor);
		strSystemInfo.AppendFormat("Graphics Device Venderto Id: {0}\n", SystemInfo.graphicsDeviceVendorID);
		strSystemInfo.AppendFormat("Graphics Device Version: {0}\n", SystemInfo.graphicsDeviceVersion);
		strSystemInfo.AppendFormat("Graphics Memory Size: {0}\n", SystemInfo.graphicsMemorySize);
		strSystemInfo.AppendFormat("Graphics Pixel Fillrate: {0}\n", SystemInfo.graphicsPixelFillrate);
		strSystemInfo.AppendFormat("Graphics Shader Level: {0}\n", SystemInfo.graphicsShaderLevel);
		strSystemInfo.AppendFormat("Max Texture Size: {0}\n", SystemInfo.maxTextureSize);
		strSystemInfo.AppendFormat("Npot Support: {0}\n", SystemInfo.npotSupport);
		strSystemInfo.AppendFormat("Operating System: {0}\n", SystemInfo.operatingSystem);
		strSystemInfo.AppendFormat("Processor Count: {0}\n", SystemInfo.processorCount);
		strSystemInfo.AppendFormat("Processor Type: {0}\n", SystemInfo.processorType);
		strSystemInfo.AppendFormat("Supported Render Target Count: {0}\n", SystemInfo.supportedRenderTargetCount);
		strSystemInfo.AppendFormat("Supports 3D Textures: {0}\n", SystemInfo.supports3DTextures);
		strSystemInfo.AppendFormat("Supports Accelerometer: {0}\n", SystemInfo.supportsAccelerometer);
		strSystemInfo.AppendFormat("Supports Compute Shaders: {0}\n", SystemInfo.supportsComputeShaders);
		strSystemInfo.AppendFormat("Supports Gyroscope: {0}\n", SystemInfo.supportsGyroscope);
		strSystemInfo.AppendFormat("Supports Image Effects: {0}\n", SystemInfo.supportsImageEffects);
		strSystemInfo.AppendFormat("Supports Instancing: {0}\n", SystemInfo.supportsInstancing);
		strSystemInfo.AppendFormat("Supports Location Service: {0}\n", SystemInfo.supportsLocationService);
		strSystemInfo.AppendFormat("Supports Render Textures: {0}\n", SystemInfo.supportsRenderTextures);
		strSystemInfo.AppendFormat("Supports Shadows: {0}\n", SystemInfo.supportsShadows);
		strSystemInfo.AppendFormat("Supports Stencil: {0}\n", SystemInfo.supportsStencil);
		strSystemInfo.AppendFormat("Supports Vertex Programs: {0}\n", SystemInfo.supportsVertexPrograms);
		strSystemInfo.AppendFormat("Supports Vibration: {0}\n", SystemInfo.supportsVibration);
		strSystemInfo.AppendFormat("System Memory Size: {0}\n", SystemInfo.systemMemorySize);
		Debug.Log(strSystemInfo.ToString());
	}
}
