/*
 * Serializable group of six AudioClip fields that Unity can store and edit together as one value.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public sealed class ClipHeroes
{
	public AudioClip ClipKick;
	public AudioClip ClipKick2;
	public AudioClip ClipKick3;
	public AudioClip ClipDeath;
	public AudioClip ClipSpecial;
	public AudioClip ClipInst;
}
