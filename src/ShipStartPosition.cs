/*
 * Manages a race's starting grid. Callers reset the free-slot flags with ClearPositionCheck, then
 * place ships by index, by checked index, or in the first free slot; each placement parents the
 * ship here, copies the slot's pose, sets its starting place and marks the slot taken. The
 * attached AudioSource plays crowd audio, and its volume and mute state are refreshed whenever the
 * sound setting, volume or pause state changes.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ShipStartPosition : MonoBehaviour
{
    public Transform[] positions;

    /// <summary>
    /// Null until ClearPositionCheck runs; the safe and first-free methods index it without a null
    /// check, so they need that call first.
    /// </summary>
    private bool[] freePosition;

    public AudioClip crowdAudioClip;
    public float crowdVolumeMultiplier = 1.25f;

    void Awake()
    {
        GameManager.Instance.settings.OnSoundSwitchEvent += whenSoundIsTurnedOnOrOff;
        GameManager.Instance.settings.OnSoundVolumeEvent += whenSoundVolumeIsChanged;
        GameManager.Instance.CurrentModel.RaceRules.pauseStateChangedEvent += whenPauseStateIsChanged;

        // Keeps the field and the AudioSource clip in step: with no clip set on this component the
        // source's clip is adopted, otherwise it is assigned to the source.
        if (null == crowdAudioClip)
        {
            crowdAudioClip = audio.clip;
        }
        else
        {
            audio.clip = crowdAudioClip;
        }
        RefreshCrowd();
    }

    void OnDestroy()
    {
        GameManager.Instance.settings.OnSoundSwitchEvent -= whenSoundIsTurnedOnOrOff;
        GameManager.Instance.settings.OnSoundVolumeEvent -= whenSoundVolumeIsChanged;
        GameManager.Instance.CurrentModel.RaceRules.pauseStateChangedEvent -= whenPauseStateIsChanged;
    }
	
	public bool HasFreePosition
	{
		get
		{
			// True when at least one slot is free; false for an empty array.
			bool result = false;
			foreach(bool freeSpot in freePosition)
			{
				result |= freeSpot;
			}
			return result;
		}
	}
	
	public int Count
	{
		get { return positions.Length; }
	}

    public void ClearPositionCheck()
    {
        freePosition = new bool[positions.Length];
        for (int position = 0; position < freePosition.Length; position++)
        {
            freePosition[position] = true;
        }
    }

    public void setPositionState(int index, bool free)
    {
        if (freePosition != null && index >= 0 && index < freePosition.Length)
        {
            freePosition[index] = free;
        }
    }

    public void setElementToPosition(int positionIndex, Ship ship)
    {
        int startNumber = 0;
        // The starting place is read from the last character of the slot's name; e.g. "Start3"
        // gives 3, and a non-digit falls back to 5 minus the index, so index 1 gives 4.
        if (int.TryParse(positions[positionIndex].name.Substring(positions[positionIndex].name.Length - 1), out startNumber))
        {
            ship.Stats.StartingPlace = startNumber;
        }
        else
        {
            ship.Stats.StartingPlace = 5 - positionIndex;
        }
        ship.transform.parent = transform;
        ship.transform.localPosition = positions[positionIndex].localPosition;
        ship.transform.localRotation = positions[positionIndex].localRotation;
        // Points the movement's direction 100 units straight ahead of the placed ship.
        ship.ShipMovement.Direction = ship.transform.position + ship.transform.forward * 100;
        ship.ShipMovement.Origin = positions[positionIndex].position;

        // Marks the slot taken only when the flags exist, so placement also works before
        // ClearPositionCheck.
        if (freePosition != null && positionIndex < freePosition.Length)
        {
            freePosition[positionIndex] = false;
        }
    }

    public bool setElementToPositionSafely(int positionIndex, Ship ship)
    {
        if (freePosition[positionIndex])
        {
            this.setElementToPosition(positionIndex, ship);
            return true;
        }
        return false;
    }

    public bool setElementToFirstFreePosition(Ship ship)
    {
        bool result = false;
		for (int index = 0; index < freePosition.Length; index++)
		{
		    if (freePosition[index])
            {
                setElementToPosition(index, ship);
                result = true;
                break;
            }
		}
        return result;
    }

    public int firstFreePosition()
    {
        // Returns -1 when no slot is free.
        int result = -1;
        for (int index = 0; index < freePosition.Length; index++)
        {
            if (freePosition[index])
            {
                result = index;
                break;
            }
        }
        return result;
    }

    private void whenSoundVolumeIsChanged(float newVolume)
    {
        RefreshCrowd();
    }

    private void whenSoundIsTurnedOnOrOff(bool switchState)
    {
        RefreshCrowd();
    }

    private void whenPauseStateIsChanged(bool pauseState)
    {
        RefreshCrowd();
    }

    private void RefreshCrowd()
    {
        // Crowd volume is the global volume times the multiplier; e.g. 0.8 × 1.25 gives 1.0. It is
        // muted when sound is off or the race is paused.
        audio.volume = GameManager.Instance.settings.SoundVolume * crowdVolumeMultiplier;
        audio.mute = !GameManager.Instance.settings.IsSoundOn || GameManager.Instance.CurrentModel.RaceRules.IsPaused;
    }
}
