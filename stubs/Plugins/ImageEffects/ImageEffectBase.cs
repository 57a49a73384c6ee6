// Stand-in for the standard assets' ImageEffectBase: a camera effect component the game only turns on and off.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
}
