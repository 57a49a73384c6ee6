using UnityEngine;

// A factory to create control schemes.
public class ControlFactory
{
	/// <summary>
	/// Any non-player ship gets a new AI control. Player ships share the scheme currently chosen in
	/// settings.
	/// </summary>
	public static IControl createControlScheme(Ship ship)
	{
		if(!(ship is PlayerShip))
			return new AiControl(ship);

		return GameManager.Instance.settings.CurrentControlScheme;
	}
}
