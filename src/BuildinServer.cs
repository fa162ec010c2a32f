/*
 * Answers the same type and coordinate messages as BasicBuilding but has no UI: it stores the
 * coordinates from SetLevelBuild and returns them on GetBuildLevel.
 */
using UnityEngine;

public class BuildinServer : MonoBehaviour 
{
    byte[] coordinateBuild = new byte[2];

    void GetTypeObject(GameObject sender)
    {
        sender.SendMessage("SetType", TypeEnemy.Build);
    }

    void SetLevelBuild(byte[] coordinate)
    {
        coordinateBuild = coordinate;
    }

    void GetBuildLevel(GameObject sender)
    {
        sender.SendMessage("SetLevelBuild", coordinateBuild);
    }
}
