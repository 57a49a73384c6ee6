/// <summary>
/// Deploy setups by index. The language menu picks 4 (world) or 10 (JP/RUS) and LanguageManager
/// saves the choice; until one is saved the index stays 0, so every index up to 10 has a setup.
/// </summary>
public static class DeployManager
{
    public class Setup
    {
        public string[] Tags;

        public Setup(params string[] tags)
        {
            Tags = tags;
        }
    }

    public static class Settings
    {
        public static int CurrentDeployIndex;

        public static readonly Setup[] Setups =
        {
            new Setup(), new Setup(), new Setup(), new Setup(),
            new Setup("WORLD"),
            new Setup(), new Setup(), new Setup(), new Setup(), new Setup(),
            new Setup("JP_RUS")
        };
    }
}
