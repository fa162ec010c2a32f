/*
 * Colours a cost label red while the player has less of its resource than the number shown. It
 * checks when enabled and then once a second until disabled.
 */
using System.Collections;
using UnityEngine;

public class ResourceUnavailableComponent : MonoBehaviour 
{
    public TypeAllRes type;
    static GUIPlayer componentGUI;
    TypogenicText text;

    public enum TypeAllRes
    {
        Wood, Mana, Clothe
    }
	
    /// <summary>
    /// The GUIPlayer is looked up once from the main camera and shared by all instances.
    /// </summary>
    static GUIPlayer ComponentGUI
    {
        get 
        {
            if (componentGUI == null)
                componentGUI = Camera.main.GetComponent<GUIPlayer>();
            return componentGUI; 
        }
    }

    TypogenicText Text
    {
        get 
        {
            if (text == null)
                text = GetComponent<TypogenicText>();
            return text;
        }
    }
	
	void OnEnable()
	{
		UpdateText();
		StartCoroutine(UpdateColor());
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
	}

	void UpdateText()
	{
		// The label must hold a plain integer, or int.Parse throws. E.g. a wood cost of 50 turns
		// red with Tree 30 and stays white with Tree 50.
		int numberText = int.Parse(Text.Text);
		
		if (type == TypeAllRes.Wood)
        {
            Text.ColorTopLeft = Text.ColorTopRight = numberText > ComponentGUI.Tree ? Color.red : Color.white;
		}
		if (type == TypeAllRes.Clothe)
        {
            Text.ColorTopLeft = Text.ColorTopRight = numberText > ComponentGUI.Cloth ? Color.red : Color.white;
		}
		if (type == TypeAllRes.Mana)
        {
            Text.ColorTopLeft = Text.ColorTopRight = numberText > ComponentGUI.Mana ? Color.red : Color.white;
		}
	}
	
	IEnumerator UpdateColor()
	{
		while(true)
		{
			UpdateText();
			yield return new WaitForSeconds(1);
		}
	}	
}
