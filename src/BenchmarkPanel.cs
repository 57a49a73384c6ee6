/*
 * Exposes the continue HUDButton, assigned in the inspector, to other scripts.
 */
using UnityEngine;

public class BenchmarkPanel : MonoBehaviour
{
    public HUDButton ContinueButton;
}
