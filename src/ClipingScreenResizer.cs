/*
 * Each frame this keeps the clipping width of a UIPanel equal to the screen width in the UIRoot's
 * scaled units, in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof (UIPanel))]
public class ClipingScreenResizer : MonoBehaviour
{
    private UIPanel panel;

    private UIRoot root;

    private void Start()
    {
        panel = GetComponent<UIPanel>();
        root = NGUITools.FindInParents<UIRoot>(gameObject);
    }

    private void Update()
    {
        Vector4 clipRange = panel.clipRange;

        // The screen width is scaled by manualHeight over the screen height. For example, a
        // 1920x1080 screen with manualHeight 720 gives 1920 × 720 / 1080 = 1280.
        clipRange.z = Screen.width * ((float) root.manualHeight / Screen.height);

        panel.clipRange = clipRange;
    }
}
