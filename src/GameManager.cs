using ALRORIOTools;

namespace GameBase
{
    /// <summary>
    /// This class holds the level's settings. It sits on the object named "GameManagers".
    /// </summary>
    public class GameManager : ALRORIOSingleton<GameManager>
    {
        public float globalTimeScale = 1f;           //The level's time scale.
    }
}
