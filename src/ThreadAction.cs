using UnityEngine;

public class ThreadAction
{
    /// <summary>
    /// What loading needs from the engine, gathered up front so the work itself touches no engine API.
    /// </summary>
    public class UnityData
    {
        public RuntimeAnimatorController[] runtimeAnimatorControllers;
        public string[] runtimeAnimatorControllerNames;
        public string movementParamsText;
        public string persistentDataPath;
    }
}
