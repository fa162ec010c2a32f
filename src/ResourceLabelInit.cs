/*
 * Shows a building's mana, cloth and wood costs on three labels found in Awake under the Resources
 * child. SetDataResource fills the labels and ignores a null.
 */
using UnityEngine;

public class ResourceLabelInit : ComponentObject 
{
	TypogenicText cloth;
    TypogenicText mana;
    TypogenicText tree;
	void Awake()
	{
		mana = mainTransform.FindChild("Resources").FindChild("Mana").GetComponent<TypogenicText>();
		cloth = mainTransform.FindChild("Resources").FindChild("Cloth").GetComponent<TypogenicText>();
		tree = mainTransform.FindChild("Resources").FindChild("Tree").GetComponent<TypogenicText>();
	}

	public void SetDataResource(DataBuildings data)
	{
		if(data == null)
			return;
		
        mana.Text = data.mana.ToString();
        cloth.Text =  data.clothe.ToString();
        tree.Text =  data.wood.ToString();
	}
}
