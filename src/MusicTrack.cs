/*
 * Serializable data for one music track: clip, title, resource path, frequency bounds, length,
 * threshold and sensitivity.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MusicTrack 
{
	public AudioClip resource;
	
	public string title;
	public string path;

	public float frequencyMin;
	public float frequencyMax = 11000.0f;
	public float length;

	public float threshold = 0.75f;
	public float sensitivity = 4.0f;
}
