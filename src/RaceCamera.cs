using UnityEngine;
using System.Collections;

/// <summary>
/// One camera view. The camera switches between several of these by speed mode.
/// </summary>
[System.Serializable]
public class RaceCameraSettings
{
	/// <summary>
	/// Roll in degrees added around the view axis.
	/// </summary>
	public float forwardRotation = 0;
	public Vector3 relativeLookAt = new Vector3(1, 1, 4);
	/// <summary>
	/// distance sits behind the followed object and height above it.
	/// </summary>
	public float distance = 3.5f;
	public float height = 1.6f;
	/// <summary>
	/// Both times are rates multiplied by deltaTime, so larger values follow faster.
	/// </summary>
	public float cameraRotationTime = 5f;
	public float cameraRotationToGroundTime = 1f;
	public float fov = 60;
}

/// <summary>
/// Chase camera that follows a ship, changes view with speed mode and can shake. fpsMode swaps in
/// the Fps views and hides the ship model.
/// </summary>
public class RaceCamera : MonoBehaviour {
	public static Camera SceneMainCamera;
	
	public Transform followedObject;
	/// <summary>
	/// Kept from Awake so ResetNormalCamera can go back to the view set in the scene.
	/// </summary>
	private RaceCameraSettings _cachedNormalCam;
	public RaceCameraSettings normalCam;
	public RaceCameraSettings speedUpCam;
	public RaceCameraSettings nitroCam;
	public RaceCameraSettings nitroJumpCam;
	
	public ParticleSystem speedupEffect;	
	
	public float ShakeTime;
	/// <summary>
	/// Amplitude for each axis; the speed of the wave is picked at random between the min and max
	/// intensity.
	/// </summary>
	public Vector2 ShakeAmplitude; // and phase for x/y axis
	public Vector2 MinShakeIntensity;
	public Vector2 MaxShakeIntensity;
	
	protected Vector2 ShakeIntensity;
	
	protected RaceCameraSettings current;
	protected Vector3 cameraUp = Vector3.zero;
	protected Vector3 direction;
	protected Vector3 relativeLookAt;
	protected float relativeForwardRotation;
	protected Vector3 shakeDisplace = Vector3.zero;
	protected bool shake = false;
	
	public Vector2 NitroShakeAmplitude; // and phase for x/y axis
	public Vector2 NitroMinShakeIntensity;
	public Vector2 NitroMaxShakeIntensity;
	protected Vector2 NitroShakeIntensity;
	protected bool NitroShake = false;
	private float NitroShakeTotalTime = 0;
	
	protected float shakeTotalTime = 0;
	/// <summary>
	/// Turning input times this factor rolls the camera; the negative default rolls against the
	/// turn.
	/// </summary>
	public float CameraRotationFromInputFactor = -1;
	
	public ImageEffectBase[] ImageEffects;
	
	public bool backward = false;
	
	void Awake ()
	{
		_cachedNormalCam = normalCam;
		
		SceneMainCamera = camera;		
		// The speed-up particles only play in nitro modes.
		speedupEffect.Stop();
		
		// Unsubscribed in OnDestroy so the quality manager does not keep calling a destroyed
		// camera.
		GameManager.Instance.settings.QualityManager.QualityLevelChanged += HandleQualityLevelChanged;
		CheckQuality();
	}
	
	#region Quality handling
	
	void HandleQualityLevelChanged (object sender, System.EventArgs e)
	{
		CheckQuality();
	}
	
	void CheckQuality()
	{
		Glow11.Glow11 bloomComponent = gameObject.GetComponent<Glow11.Glow11>();
		
		if (null != bloomComponent)
		{
			// Bloom and the listed image effects only run at VeryHigh quality.
			bloomComponent.enabled = GameManager.Instance.settings.QualityManager.CurrentQualityLevel == QualityManager.QualityLevel.VeryHigh;
		}
		
		foreach (ImageEffectBase effect in ImageEffects)
		{
			effect.enabled = GameManager.Instance.settings.QualityManager.CurrentQualityLevel == QualityManager.QualityLevel.VeryHigh;
		}
	}

	#endregion
	
	public void setFollowedObject (Transform follow) {
			followedObject = follow;		
			current = normalCam;
			// The camera starts in place behind the ship rather than swinging in from the origin.
			direction = -followedObject.forward * current.distance + followedObject.up * current.height;
			cameraUp = Vector3.up;
			relativeLookAt = current.relativeLookAt;	
		
		
		// FPS mode start
		// Check shipModel for tutorial script could be NULL, current script will be used!
		shipModel =  null;
		string[] shipTags;
		// The first child found under these names becomes the model hidden in first-person views.
		shipTags = new string[] { 
			"ship01", "ship01_CHN", 
			"ship02",
			"ship03", "ship03_CHN" , 
			"ship04", 
			"ship05", 
			"CHN_ship05_sel", 
			"ship06", 
			"CHN_ship06_sel", 
			"ship07", "ship07_CHN", 
			"ship08", 
			"ship09",
										 };
		
		// If none match, shipModel stays null and Snap and changeFov leave the model as it is.
		foreach (string tag in shipTags)
		{
			Transform t = GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.modelAnimation.transform.FindChild(tag);
			if (t != null)
			{
				shipModel = t.gameObject;
				break;
			}
		}
		// FPS mode end
	}//END ################################################ setFollowedObject
	
	
	void LateUpdate () {
		if (followedObject == null)
			return;
		
		// Reversing the distance puts the camera in front and the look point behind, giving a rear
		// view.
		float backwardMul = backward ? -1 : 1;
		
			// Slerp keeps the offset length steady while the ship turns, where Lerp would cut the
			// corner and pull the camera in.
			direction = Vector3.Slerp(direction, -followedObject.forward * backwardMul * current.distance + followedObject.up * current.height, current.cameraRotationTime * Time.deltaTime);
			transform.position = followedObject.position + direction;
			
			cameraUp = Vector3.Slerp(cameraUp, followedObject.up, current.cameraRotationToGroundTime * Time.deltaTime);
			
			Vector3 relLookTarget = current.relativeLookAt;
			relLookTarget.z *= backwardMul;
			relativeLookAt = Vector3.Slerp(relativeLookAt, relLookTarget, current.cameraRotationTime * Time.deltaTime);
			transform.LookAt(followedObject.TransformPoint(relativeLookAt), cameraUp);
		
			// LerpAngle takes the short way around, so the roll does not spin when it crosses 360.
			relativeForwardRotation = Mathf.LerpAngle(relativeForwardRotation, current.forwardRotation + GameManager.Instance.settings.CurrentControlScheme.turning() * CameraRotationFromInputFactor, current.cameraRotationTime * Time.deltaTime);
			transform.Rotate(Vector3.forward, relativeForwardRotation, Space.Self);
		
			// shake
			shakeDisplace = Vector3.zero;
			if(shake) {
				// Each axis follows a cosine of elapsed time times a random intensity, so both
				// shakes start at full amplitude.
				shakeDisplace += new Vector3 (
					ShakeAmplitude.x * Mathf.Cos(shakeTotalTime * ShakeIntensity.x), 
					ShakeAmplitude.y * Mathf.Cos(shakeTotalTime * ShakeIntensity.y)
				);
				
				shakeTotalTime += Time.deltaTime;
			}
			
			// The nitro shake adds to the hit shake, so both can run together.
			if(NitroShake)
			{
				shakeDisplace += new Vector3 (
					NitroShakeAmplitude.x * Mathf.Cos(NitroShakeTotalTime * NitroShakeIntensity.x), 
					NitroShakeAmplitude.y * Mathf.Cos(NitroShakeTotalTime * NitroShakeIntensity.y)
				);
				
				NitroShakeTotalTime += Time.deltaTime;
			}
			transform.localPosition += shakeDisplace;
						
			// FOV moves to the view's value at rate 2; at 60 fps each frame closes about 3% of the
			// gap.
			camera.fov = Mathf.Lerp(camera.fov, current.fov, Time.deltaTime*2);
	}
		
	/// <summary>
	/// Puts the camera in place at once with no easing, for respawns or cuts.
	/// </summary>
	public void Snap()
	{
		if (followedObject == null)
			return;
		
		// FPS mode start.
		if (fpsMode)
		{
			// The model is shown again, since first-person views hide it.
			SetShipModelActive(true);
		}
		// FPS mode end.
	
		direction = -followedObject.forward * current.distance + followedObject.up * current.height;
		transform.position = followedObject.position + direction;
		
		cameraUp = followedObject.up;
		
		relativeLookAt = current.relativeLookAt;
		transform.LookAt(followedObject.TransformPoint(relativeLookAt), cameraUp);
	}
	
	// FPS mode start.
	public bool fpsMode = false;
	public RaceCameraSettings normalCamFps;
	public RaceCameraSettings speedUpCamFps;
	public RaceCameraSettings nitroCamFps;		
	// FPS mode end.
	
	public void changeFov (MovementSpeedMode.MovementType type) {
		switch (type) {
			case MovementSpeedMode.MovementType.NORMAL:
				// FPS mode start.
				if (!fpsMode) 
				{
					current = normalCam;
					// The model is shown or hidden to suit the view; first person would block the
					// screen with it.
					SetShipModelActive(true);
				}
				else
				{
					current = normalCamFps;
					SetShipModelActive(false);
				}
				// FPS mode end.
				speedupEffect.Stop();
				NitroShake = false;
				break;
			case MovementSpeedMode.MovementType.JUMP_NITRO:
				// FPS mode start.
				if (fpsMode)
				{
					// The nitro jump has no first-person view, so the model is shown and the jump
					// camera is used.
					SetShipModelActive(true);
				}
				// FPS mode end.				
				current = nitroJumpCam;
				speedupEffect.Play();
				NitroShake = true;
				// A new random speed for each nitro, so each boost shakes a little differently.
				NitroShakeIntensity = new Vector2(Random.Range(NitroMinShakeIntensity.x, NitroMaxShakeIntensity.x), Random.Range(NitroMinShakeIntensity.y, NitroMaxShakeIntensity.y));
				break;			
			case MovementSpeedMode.MovementType.NITRO:
				// FPS mode start.
				if (!fpsMode) 
				{
					current = nitroCam;
					SetShipModelActive(true);
				}
				else
				{
					current = nitroCamFps;
					SetShipModelActive(false);
				}
				// FPS mode end.			
				speedupEffect.Play();
				NitroShake = true;
				NitroShakeIntensity = new Vector2(Random.Range(NitroMinShakeIntensity.x, NitroMaxShakeIntensity.x), Random.Range(NitroMinShakeIntensity.y, NitroMaxShakeIntensity.y));
				break;
			case MovementSpeedMode.MovementType.SPEEDUP:
				// FPS mode start.
				if (!fpsMode) 
				{
					current = speedUpCam;
					SetShipModelActive(true);
				}
				else
				{
					current = speedUpCamFps;
					SetShipModelActive(false);
				}
				// FPS mode end.	
				NitroShake = false;
				break;			
		}
	}//END ############################################ checge fov
	
	
	#region accessors
	
	// FPS mode start.
	private GameObject shipModel = null; // We have to find ship model for FPS
	
	private void SetShipModelActive(bool active)
	{
		if (shipModel != null)
		{
			shipModel.SetActive(active);
		}
	}
	// FPS mode end.
	
	public RaceCameraSettings Current { 
		get { return current; } 
		set { current = value; }
	}//END ######################################################## Current 
	
	/// <summary>
	/// Every setter below stores the value and applies it if the replaced view is the current one;
	/// all but NitroJumpCam store it as the third-person view.
	/// </summary>
	public RaceCameraSettings NitroCam { 
		// FPS mode start.
		get { return fpsMode ? nitroCamFps : nitroCam; }
		// FPS mode end.
		set { 
			if ( current == nitroCam )
			{
				// FPS mode start.
				Current = fpsMode ? nitroCamFps : value;
				// FPS mode end.
			}
			nitroCam = value;
		}		
	}//END ###################################################### NitroCam
	
	public RaceCameraSettings NitroJumpCam { 
		get { return nitroJumpCam; }
		set { 
			if ( current == nitroJumpCam )
			{
				Current = value;
			}
			nitroJumpCam = value;
		}		
	}//END ############################################# NitroJumpCam
	
	public RaceCameraSettings NormalCam { 
		// FPS mode start.
		get { return fpsMode ? normalCamFps : normalCam; }
		// FPS mode end.
		set { 
			if ( current == normalCam )
			{
				// FPS mode start.
				Current = fpsMode ? normalCamFps : value;
				// FPS mode end.
			}
			normalCam = value;
		}
	}//END ###################################################### NormalCam
	
	public RaceCameraSettings SpeedUpCam { 
		// FPS mode start.
		get { return fpsMode ? speedUpCamFps : speedUpCam; }
		// FPS mode end.
		set { 
			if ( current == speedUpCam )
			{
				// FPS mode start.
				Current = fpsMode ? speedUpCamFps : value;
				// FPS mode end.
			}
			speedUpCam = value;
		}		
	}//END ##################################################### SpeedUpCam
	
	/// <summary>
	/// This goes through NormalCam, so the passed settings are kept as the normal view.
	/// </summary>
	public void SetCustomNormalCamera(RaceCameraSettings cameraSettings) 
	{
		NormalCam = cameraSettings;
	}//END ########################################## SetCustomNormalCamera
	
	public void ResetNormalCamera() 
	{
		NormalCam = _cachedNormalCam;		
	}//END ############################################ ResetNormalCamera
	
	#endregion accessors
	
	public void RestoreFOV() {
		// Sets FOV at once, where LateUpdate would ease toward it.
		camera.fieldOfView = Current.fov;
	}//END ###################################################### restoreFOV
		
	public void Shake() { StartCoroutine(DoShake()); }
	
	System.Collections.IEnumerator DoShake()
	{
		// A shake started during another shake is dropped; it neither restarts nor lengthens it.
		if (!shake)
		{
			shake = true;
			shakeTotalTime = 0;
			ShakeIntensity = new Vector2(Random.Range(MinShakeIntensity.x, MaxShakeIntensity.x), Random.Range(MinShakeIntensity.y, MaxShakeIntensity.y));
			
			yield return new WaitForSeconds(ShakeTime);
			shakeDisplace = Vector2.zero;
			shake = false;
		}
	}//END ############################################### do shake
	
	void OnDestroy() 
	{
		GameManager.Instance.settings.QualityManager.QualityLevelChanged -= HandleQualityLevelChanged;
	}
}
