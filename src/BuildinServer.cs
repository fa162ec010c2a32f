using UnityEngine;

/// <summary>
/// Answers the same type and level messages as BasicBuilding for a building with no client UI.
/// </summary>
public class BuildinServer : MonoBehaviour 
{
    byte[] buildLevel = new byte[2];

    void GetTypeObject(GameObject sender)
    {
        sender.SendMessage("SetType", TypeEnemy.Build);
    }

    void SetLevelBuild(byte[] level)
    {
        buildLevel = level;
    }

    void GetBuildLevel(GameObject sender)
    {
        sender.SendMessage("SetLevelBuild", buildLevel);
    }
}
