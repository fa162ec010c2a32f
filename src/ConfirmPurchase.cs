/*
 * Invokes whichever callback a store section last assigned to confirmPurchase when the confirm
 * button is pressed.
 */
using UnityEngine;

public class ConfirmPurchase : MonoBehaviour
{
	public Menu.DefaultEvent confirmPurchase;

	public void Confirm()
	{
		confirmPurchase();
	}
}
