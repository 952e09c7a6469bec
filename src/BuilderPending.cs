// Temporary: the builder's types that the gameplay files name before the builder's files come off
// Game.csproj's exclusion list. Delete this file when GameBuilder/BuildStateController.cs,
// GameLibrary.cs and BuildManager.cs build and ThemeChoice is written.
using UnityEngine;

namespace GameBuilder
{
    public class BuildStateController : StateController
    {
        public static BuildStateController Instance;
        public Mode mapMode;
    }

    public class GameLibrary : MonoBehaviour
    {
    }

    public class BuildManager : MonoBehaviour
    {
    }
}

public class ThemeChoice : MonoBehaviour
{
    public GarvaRio.Locale choice;
}
