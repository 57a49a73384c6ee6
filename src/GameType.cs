/// <summary>
/// Two deployment kinds fixed at 0 and 1; WorldPaid selects the localized loading label.
/// </summary>
public enum GameType
{
	ChinaF2P = 0,
	WorldPaid = 1
}
