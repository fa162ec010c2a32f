/*
 * Shows a leaderboard by reusing row objects in a grid. New rows are created only when the data is
 * longer than any earlier list, and each row is filled with its entry and position.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowTop : MonoBehaviour 
{
	public static WindowTop component;
	public GameObject panelWithGrid;
	public GameObject gridPlayers;

	private GameObject prefabPlayer;

	private UIGrid grid;

	private List<ComponentTopPlayer> objectsTop = new List<ComponentTopPlayer>();

	void Awake()
	{
		component = this;
		grid = gridPlayers.GetComponent<UIGrid>();
	}

	public void InitDataTop(DataTopPlayer[] data)
	{
		if(prefabPlayer == null)
		{
			prefabPlayer = Resources.Load("Prefabs/ContainerAvatar") as GameObject;
		}
		
		for (int i = 0; i < data.Length; i++) {
			// With 3 rows already built and 5 entries, rows 4 and 5 are instantiated here.
			if(i+1>objectsTop.Count)
			{
				objectsTop.Add(NGUITools.AddChild(gridPlayers,prefabPlayer).GetComponent<ComponentTopPlayer>());
			}
			objectsTop[i].gameObject.SetActive(true);
			objectsTop[i].SetData(data[i],i);
			
		}
		// Rows past a shorter list are hidden.
		for (int i = data.Length; i < objectsTop.Count; i++)
			objectsTop[i].gameObject.SetActive(false);

		grid.Reposition();
	}

	
}
