// Stand-in for NGUI's UIRoot (top of a UI hierarchy, scaled to a fixed height), written for this project's callers.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}
