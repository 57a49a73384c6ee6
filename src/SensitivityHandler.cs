/// <summary>
/// Callback signature that carries a new sensitivity value as a float.
/// </summary>
public delegate void SensitivityHandler(float sensitivity);
