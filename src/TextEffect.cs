/*
 * Floating text label that always faces the main scene camera and can show a player photo once one
 * is set.
 */
using UnityEngine;

public class TextEffect : MonoBehaviour
{
	public TextMesh textMesh;
	public MeshRenderer PlayerPhoto;
	
	void Start()
	{
		// The photo stays hidden until SetPlayerPhoto supplies a texture.
		PlayerPhoto.enabled = false;
		textMesh.renderer.material.color = Color.red;
	}
	
	void Update()
	{
		// Copying the camera's rotation every frame keeps the text facing the view.
		textMesh.transform.rotation = RaceCamera.SceneMainCamera.transform.rotation;
	}
	
	public void setText(string text)
	{
		textMesh.text = text;
	}

	public void SetPlayerPhoto(Texture2D photo)
	{
		PlayerPhoto.enabled = true;
		PlayerPhoto.material.SetTexture("_MainTex", (Texture)photo);
	}
}
