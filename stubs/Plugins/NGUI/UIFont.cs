// Stand-in for NGUI's UIFont (bitmap font asset a label draws with), written for this project's callers.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
