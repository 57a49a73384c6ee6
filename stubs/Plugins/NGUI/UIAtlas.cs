// Stand-in for NGUI's UIAtlas (texture atlas with its list of named sprites), written for this project's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name = "";
    }

    public List<Sprite> spriteList = new List<Sprite>();
}
