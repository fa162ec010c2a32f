using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A card window whose grid holds one card per owned card (the library and the deck editor).
/// </summary>
public class CardGridWindow : WindowCardsRoot
{
	#region Card grid
	// Cards of the window by HeroesVariables index; sold cards keep a null entry.
	protected List<CardRoot> cards = new List<CardRoot>();
	private List<Transform> cardTransforms = new List<Transform>();
	private UIGrid cardGrid;
	private GameObject cardTemplate;
	private int cardDepth = int.MinValue;

	/// <summary>
	/// One card from the template per owned card under the grid, handed to the filters; the cards
	/// follow later upgrades and sales.
	/// </summary>
	protected void BuildCards(UIGrid grid, GameObject template, FiltersComponent filters)
	{
		cardGrid = grid;
		cardTemplate = template;
		for (int i = 0; i < HeroesVariables.amountCart; i++)
		{
			if (!HeroesVariables.infoOfCart[i].IsSold)
			{
				AddCard(i);
			}
			else
			{
				cards.Add(null);
				cardTransforms.Add(null);
			}
		}

		filters.TransformCart = cardTransforms;
		filters.GridTransform = grid.transform;
		grid.Reposition();

		Menu.component.updateCartInfo += UpdateCardInfo;
	}

	protected virtual CardRoot AddCard(int pos)
	{
		CardRoot card = NGUITools.AddChild(cardGrid.gameObject, cardTemplate).GetComponent<CardRoot>();
		cards.Add(card);
		cardTransforms.Add(card.mainTransform);

		if (cardDepth == int.MinValue)
		{
			cardDepth = card.mainSprite.depth;
		}

		card.PosInMassive(pos);
		// Each card draws above the previous one.
		cardDepth = card.ChangeDepth(cardDepth);
		return card;
	}

	/// <summary>
	/// After an upgrade the card is redrawn; a sold card leaves the window.
	/// </summary>
	void UpdateCardInfo(int posMassive)
	{
		if (HeroesVariables.infoOfCart[posMassive].IsSold)
		{
			Destroy(cards[posMassive].gameObject);
		}
		else
		{
			cards[posMassive].PosInMassive(posMassive);
		}
	}

	/// <summary>
	/// Cards from collections and promo codes; indexes come in the order they were added.
	/// </summary>
	public void AddNewCards(int[] newCards)
	{
		for (int i = 0; i < newCards.Length; i++)
		{
			AddCard(newCards[i]);
		}
		cardGrid.repositionNow = true;
	}
	#endregion
}
