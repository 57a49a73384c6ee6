/*
 * Each frame, pulses a float property on this renderer's material between start and stop.
 */
using UnityEngine;

public class EmissiveRange : MonoBehaviour
{
    public float start;
    public float stop = 6f;
    public float timer = 1f;

    protected Material emissiveMaterial;

    private float intensivity;
    private float intensivityTo;

    private void Start()
    {
        intensivity = start;
        emissiveMaterial = renderer.material;
    }

    private void Update()
    {
        // With start 0, stop 6 and timer 1, at time 0.5 |sin 0.5| is about 0.48, which gives about
        // 2.9.
        intensivity = Mathf.Abs(Mathf.Sin(Time.time * timer)) * (stop - start) + start;

        emissiveMaterial.SetFloat("_intensivity", intensivity);
    }
}
