using System;


/// <summary>
/// Represents a possible Control Type that the player can use to control the ship
/// </summary>
public interface IControl
{
    /// <summary>
    /// Handlers receive the new sensitivity as a float, matching the Sensitivity property's type.
    /// </summary>
    SensitivityHandler OnSensitivityEvent { get; set; }
    float Sensitivity { get; set; }

    String Name { get; }

    void init();

    float turning();

    bool braking();

    bool usingNitro();

    bool shield();

    bool quickRespawn();

	bool usingMine();

	bool usingGun();
	
	bool usingRockets();

	void setHud(HUD hud);
}
