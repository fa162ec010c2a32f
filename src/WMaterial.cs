/*
 * On Awake, sets the material render queue to 3001 plus the serialized depth.
 */
using UnityEngine;

public class WMaterial : ComponentObject
{
	[SerializeField]
	private int depth;
	private static int startDepth = 3001;
	void Awake()
	{
		mainRenderer.material.renderQueue = startDepth+depth;
		
	}
}
