/*
 * Shows the player's gold and silver beside the price of the next paid deck slot. If the chosen
 * currency covers that price, it sends a PaySlot request through Menu. OnEnable caches the
 * balances and prices each time the window opens, and both pay handlers check against those cached
 * values, then close the window either way.
 */
using UnityEngine;

public class PaySlotWindow : ComponentObject 
{
	public UILabel currentGold;
    public UILabel currentSilver;
    public UILabel payGold;
    public UILabel paySilver;

    PaySlot paySlot = new PaySlot();
    int gold;
    int silver;
    int PaySilver;
    int PayGold;
	
	void OnEnable()
	{
        gold = GameVariables.variables.Gold;
        silver = GameVariables.variables.Silver;
        currentGold.text = gold.ToString();
        currentSilver.text = silver.ToString();
        // paySlots starts at the first slot after the three free ones, so AvailableSlots 3 reads
        // entry 0 and 4 reads entry 1.
        PayGold = HeroesVariables.paySlots[GameVariables.variables.AvailableSlots - 3].gold;
        PaySilver = HeroesVariables.paySlots[GameVariables.variables.AvailableSlots - 3].silver;
        payGold.text = PayGold.ToString();
        paySilver.text = PaySilver.ToString();
        payGold.color = gold < PayGold ? Color.red : Color.white;
        paySilver.color = silver < PaySilver ? Color.red : Color.white;
	}
	
	public void PayForGold()
	{
        paySlot.isGold = true;
        if (gold >= PayGold)
        {
		    Menu.component.SendOnServer(paySlot);
		}
		mainGameObject.SetActive(false);
	}
	
	public void PayForSilver()
	{
        paySlot.isGold = false;
        if (silver >= PaySilver)
        {
		    Menu.component.SendOnServer(paySlot);
		}
		mainGameObject.SetActive(false);
	}
}
