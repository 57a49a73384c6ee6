/*
 * Opens websiteURL through Application.OpenURL whenever the HUDButton on the same object is
 * released; RequireComponent ensures that button exists.
 */
using UnityEngine;

[RequireComponent(typeof(HUDButton))]
public class WebsiteButton : MonoBehaviour
{
    public string websiteURL;

    private void Awake()
    {
        GetComponent<HUDButton>().OnButtonUp += () =>
        {
            Application.OpenURL(this.websiteURL);
        };
    }
}
