/*
 * Wires each TutorialButton, a HUDButton that carries a tutorial name. Releasing the button
 * switches GameManager to that tutorial and then loads the tutorial level.
 */
using UnityEngine;

public class TutorialButton : HUDButton
{
    public string TutorialName;
}

public class TutorialMenu : MonoBehaviour
{
    public TutorialButton[] TutorialButtons;

    private void Start()
    {
        foreach (var tutorialButton in TutorialButtons)
        {
            // Copied to a local so that each lambda keeps its own button.
            var button = tutorialButton;
            button.OnButtonUp += (() => {
                GameManager.Instance.SwitchTutorial(button.TutorialName);
                GameManager.Instance.singlePlayer.tutorialModel.loadLevel();
            });
        }
    }
}
