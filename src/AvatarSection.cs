/*
 * Builds the avatar picker. Awake loads one prefab, creates six tiles split across two grids, and
 * subscribes to the menu's player-info update. UpdateDataPlayer reads the owned avatar indices and
 * unlocks those tiles. It runs once at the end of Awake and again on each later update.
 */
using System.Collections.Generic;

using UnityEngine;


public class AvatarSection:ComponentObject
{
    private const int COUNT_AVATARS = 6;
    public Transform transformGridUp, transformGridDown;
    private GameObject avatarObject;
    private UIGrid gridUp, gridDown;
    private AvatarObjectComponent[] avatarsComponent = new AvatarObjectComponent[COUNT_AVATARS];
    private List<int> availableAvatars = new List<int>();
	
    private void Awake()
    {
        avatarObject = Resources.Load("Prefabs/avatarPrefab") as GameObject;
        gridUp = transformGridUp.GetComponent<UIGrid>();
        gridDown = transformGridDown.GetComponent<UIGrid>();
        Menu.component.updatePlayerInfo += UpdateDataPlayer;
        
        Transform avatarTile;
        for (int i = 0; i < COUNT_AVATARS; i++)
        {
            // Even indices go to the upper grid and odd ones to the lower grid, so tiles 0, 2 and
            // 4 go up and 1, 3 and 5 go down.
            if (i % 2 == 0)
            {
                avatarTile = NGUITools.AddChild(transformGridUp.gameObject,avatarObject).transform;
            }
            else
            {
                avatarTile = NGUITools.AddChild(transformGridDown.gameObject,avatarObject).transform;
            }
            avatarsComponent[i] = avatarTile.GetComponent<AvatarObjectComponent>();
            // availableAvatars is still empty at this point, so every tile starts locked until
            // UpdateDataPlayer runs below.
            avatarsComponent[i].UpdateAvatar(i, !availableAvatars.Contains(i));
        }
		gridUp.Reposition();
		gridDown.Reposition();
        UpdateDataPlayer();
    }

    private void UpdateDataPlayer()
    {
        availableAvatars = GameVariables.variables.AvailableAvatars;

        for (int i = 0; i < COUNT_AVATARS; i++)
        {
            // This only unlocks tiles: a tile is never set back to locked if its index later
            // leaves the list.
            if (availableAvatars.Contains(i))
            {
                avatarsComponent[i].UpdateAvatar(i, false);
            }
        }
    }
}
