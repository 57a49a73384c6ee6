/*
 * A race slot button that shows the star rating of one league race, or of the current cup's versus
 * race. Refresh hides the slot when RaceIndex is past the league's track count. SetActive pins its
 * color and scale effects in a hovered look.
 */
using UnityEngine;

public class LeagueRaceSlot : MonoBehaviour {
	public RaceStar Star;
    public int RaceIndex;
    public bool IsVersus;

	private UIButtonColorEx[] _buttonColors;
	private UIButtonScaleEx[] _buttonScales;

	private void Awake() {
		_buttonColors = GetComponents<UIButtonColorEx>();
		_buttonScales = GetComponents<UIButtonScaleEx>();
	}
	
	public void Refresh () {
        if (IsVersus) {
            Star.SetStarLevel(GameManager.Instance.singlePlayer.career.CurrentCup.versus.RaceStars);
        } else if(RaceIndex < GameManager.Instance.singlePlayer.career.CurrentCup.league.TrackComponents.Count){
            Star.SetStarLevel(GameManager.Instance.singlePlayer.career.CurrentCup.league.TrackComponents[RaceIndex].RaceStars);
        }
        else {
            gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// KeepState is set on every effect, but hover is forced only when activating, so deactivating
	/// releases the lock without forcing hover off.
	/// </summary>
	public void SetActive(bool active) {
		foreach (var buttonColor in _buttonScales) {
			buttonColor.KeepState = active;
			if (active) {
				buttonColor.ForceHover(true);
			}
		}

		foreach (var buttonColor in _buttonColors) {
			buttonColor.KeepState = active;
			if (active) {
				buttonColor.ForceHover(true);
			}
		}
	}
}
