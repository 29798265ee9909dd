namespace TorleVel
{
    /// <summary>
    /// This class defines versioning information
    /// </summary>
    public class Settings
    {
        // major release version
        // preceded by year e.g., 14a
        public const string MajorVersion = "15c";
    }
}
