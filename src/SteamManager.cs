/*
 * Empty MonoBehaviour whose explicit constructor does nothing.
 */
using UnityEngine;

class SteamManager : MonoBehaviour
{
	public SteamManager () 
	{
	
	}
}
