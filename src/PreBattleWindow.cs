/*
 * Builds and runs the pre-battle screen: nine deck slots, a paged grid of owned cards, five
 * saved-deck buttons, a ready button and an optional two-minute multiplayer countdown. Start
 * creates one card per owned card, lays out the slots from the free and paid slot counts, then
 * hides the window 0.1 s later. Later openings run OnEnable, which resets the slots and starts
 * three coroutines. These repaginate the grid, hide off-screen cards and re-arm the ready button;
 * OnDisable stops them. Other classes reach the shared grid, slots and scroll view through the
 * static component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PreBattleWindow : WindowCardsRoot
{
    public static PreBattleWindow component;
	public UIGrid gridCarts;
	public UIGrid gridPage;
	public UILabel nameOpponent;
	public UILabel timeLabel;
	public UILocalize typeBattle;
	public UISprite spriteReadyEnemy;
	public UISprite spriteAvatarEnemy;
	public TweenScale applyButton;
	public TweenScale scaleReadyOpponent;
	public LibraryPage lbPages;
	public Transform containerButton;
	public FiltersComponent componentFilters;
	public GameObject filters;
	public GameObject filtersMulty1;
	public GameObject filtersMulty2;

	/// <summary>
	/// InstCarts is indexed by card position in HeroesVariables.infoOfCart. Sold cards get a
	/// placeholder entry so the indices stay aligned, while cartTransform only holds live cards.
	/// </summary>
	List<GameObject> pagesActive = new List<GameObject>();
	List<PreBattleCart> InstCarts = new List<PreBattleCart>();
	List<Transform> cartTransform = new List<Transform>();
	Dictionary<UIButton, int> buttonsDeck = new Dictionary<UIButton, int>();
	UIScrollView scrollView;
	AudioSource EffectSource;
	GameObject cartPrefab;
	GameObject pagePrefab;
	Transform slots;
	Transform gridTransform;
	Transform rootTransform;

	SlotCart[] slotMassive;
	DeckData[] dataDecks;
	UILabel[] labelComponents = new UILabel[5];
	UISprite[] spriteLocked = new UISprite[5];
	UIButton buttonApply;
	UISprite spriteApply;

	/// <summary>
	/// -1 until a deck button is pressed.
	/// </summary>
	int currentDeck = -1;
	int countPage;
	int countChild;
	int savePage;
	float fixedTime;
	bool IsMultyBattle;
	bool IsInit;
	float countdownStart;

	public Transform TransformCart
	{
		get
		{
			return gridTransform;
		}
	}

	public AudioSource effectSource
	{
		get
		{
			return EffectSource;
		}
	}

	public UIScrollView ScrollView
	{
		get
		{
			return scrollView;
		}
	}

	public SlotCart[] SlotMassive
	{
		get
		{
			return slotMassive;
		}
	}

	public List<Transform> CartTransform
	{
		get
		{
			return cartTransform;
		}
	}

	void Start ()
	{		
		buttonApply = applyButton.GetComponent<UIButton>();
		spriteApply = applyButton.GetComponent<UISprite>();
		cartPrefab = Resources.Load("Prefabs/SpriteCart") as GameObject;
		pagePrefab = Resources.Load("Prefabs/Page") as GameObject;
		
		component = this;
		scrollView = GetComponentInChildren<UIScrollView>();
		gridTransform = gridCarts.transform;
		slots = transform.FindChild("Slots");
        rootTransform = UIRoot.list[0].transform;

		// The Slots child must have at least nine children, each carrying a SlotCart.
		slotMassive = new SlotCart[9];
        for (int i = 0; i < 9; i++)
        {
            slotMassive[i] = slots.GetChild(i).GetComponent<SlotCart>();
        }

        // Example with AvailableSlots 4 and AmountPaySlots 2: slots 0–3 are free, slots 4–5 get
        // pay numbers 1–2 and slots 6–8 are blocked with numbers 3–5.
        for (int countNone = 0; countNone < GameVariables.variables.AvailableSlots; countNone++)
        {
            slotMassive[countNone].NonePaySlot();
        }
        for (int countPay = GameVariables.variables.AvailableSlots; countPay < GameVariables.variables.AvailableSlots + GameVariables.variables.AmountPaySlots; countPay++)
        {
            slotMassive[countPay].SetPayNumber(countPay - 3);
        }
        for (int countBlock = GameVariables.variables.AvailableSlots + GameVariables.variables.AmountPaySlots; countBlock < 9; countBlock++)
        {
            slotMassive[countBlock].BlockedSlot(countBlock - 3);
        }

		int minDepth = int.MinValue;
		// Positions with a sold card get a bare placeholder, so InstCarts[i] still matches
		// infoOfCart[i] for later lookups by position.
		for(int i = 0; i < HeroesVariables.amountCart; i++)
		{
			if(!HeroesVariables.infoOfCart[i].IsSold)
			{
				InstCarts.Add(NGUITools.AddChild(gridCarts.gameObject, cartPrefab).GetComponent<PreBattleCart>());
				cartTransform.Add(InstCarts[i].transform);
				
				// The first live card sets the starting depth, and each card returns the depth
				// that the next one continues from.
				if(minDepth == int.MinValue)
				{
					minDepth = InstCarts[i].mainSprite.depth;
				}
				
				InstCarts[i].PosInMassive(i);
				minDepth = InstCarts[i].ChangeDepth(minDepth);
			}
			else
			{
				InstCarts.Add(new PreBattleCart());
			}
		}

		// Only the first 16 grid children start active; UpdateCards later shows or hides the rest
		// by distance.
		if(HeroesVariables.amountCart > 16)
		{
			countChild = gridTransform.childCount;

		    for(int i = 16; i < countChild; i++)
		    {
			    gridTransform.GetChild(i).gameObject.SetActive(false);
		    }
		}

		// Four cards per page, rounded up: 10 cards give 2 + 1 = 3 pages.
		countPage = gridCarts.transform.childCount / 4;
		countPage += gridCarts.transform.childCount % 4 > 0 ? 1 : 0;
		
		for(int i = 0; i < countPage; i++)
		{
			pagesActive.Add(NGUITools.AddChild(gridPage.gameObject, pagePrefab));
		}
		
		lbPages.UpdatePages();
		
		// Each of the five deck buttons maps to its index in buttonsDeck, which ActiveDeck uses to
		// find the pressed deck.
		for(int i = 0; i < labelComponents.Length; i++)
		{
			labelComponents[i] = containerButton.GetChild(i).GetComponentInChildren<UILabel>();
			buttonsDeck.Add(containerButton.GetChild(i).GetComponent<UIButton>(), i);
			spriteLocked[i] = containerButton.GetChild(i).FindChild("SpriteLocked").GetComponent<UISprite>();
		}

		EffectSource = GetComponent<AudioSource>();
		Menu.component.updateCartInfo += UpdateCartInfo;
		Menu.component.updateSlotInfo += UpdateSlotInfo;
		
		UpdateData();

		componentFilters.TransformCart = cartTransform;
		componentFilters.GridTransform = gridTransform;

		IsInit = true;
		// The window is built while visible and then shrunk and deactivated. Unity runs OnEnable
		// before Start, so IsInit keeps the first activation from touching unbuilt fields.
		mainTransform.localScale = Vector3.zero;
		StartCoroutine(EndWindow());
		componentFilters.SetStateRepeat(false);
	}
	
	public void MultyBattleActive()
	{
		filters.SetActive(false);
		filtersMulty1.SetActive(true);
		filtersMulty2.SetActive(true);
		timeLabel.enabled = true;
		timeLabel.text = "120";
		// Real time is used, so the countdown is not affected by Time.timeScale.
		countdownStart = Time.realtimeSinceStartup;
		IsMultyBattle = true;
	}

	void UpdateCartInfo(int posMassive)
	{
		// Called through Menu.updateCartInfo with a card position. A sold card's object is
		// destroyed, and any other card is re-bound to its data.
		if(HeroesVariables.infoOfCart[posMassive].IsSold)
		{
			Destroy(InstCarts[posMassive].gameObject);
		}
		else
		{
			InstCarts[posMassive].PosInMassive(posMassive);
		}
	}

    void UpdateSlotInfo()
    {
        // Only free and paid slots are refreshed here; blocked slots keep their state.
        for (int countNone = 0; countNone < GameVariables.variables.AvailableSlots; countNone++)
        {
            slotMassive[countNone].NonePaySlot();
        }
        for (int countPay = GameVariables.variables.AvailableSlots; countPay < GameVariables.variables.AvailableSlots + GameVariables.variables.AmountPaySlots; countPay++)
        {
            slotMassive[countPay].SetPayNumber(countPay - 3);
        }
    }

	public void UpdateData()
	{
		dataDecks = HeroesVariables.decksPlayer;
		
		// One label per saved deck is filled and unlocked. Buttons beyond the deck count keep
		// their title and lock sprite.
		for(int i = 0; i < dataDecks.Length; i++)
		{
			labelComponents[i].text = dataDecks[i].title;
			spriteLocked[i].enabled = false;
		}
	}
	
	public void ActiveDeck()
	{
		// UIButton.current is the button that fired this handler, so it must be one of the five
		// deck buttons.
		currentDeck = buttonsDeck[UIButton.current];
		
		for(int i = 0; i < slotMassive.Length; i++)
		{
			slotMassive[i].ResetSlot();	
		}

		if(currentDeck < dataDecks.Length)
		{		
			// Card i of the deck goes into slot i. getPosBagId turns the stored bag id into an
			// InstCarts index, and the SpringPosition is removed so the card does not slide away
			// from the slot.
			for(int i = 0; i < dataDecks[currentDeck].cards.Length; i++)
			{
				int pos = HeroesVariables.getPosBagId[dataDecks[currentDeck].cards[i]];
				InstCarts[pos].gameObject.SetActive(true);
				InstCarts[pos].transform.parent = slotMassive[i].transform;
				InstCarts[pos].GetComponent<UIDragDropCart>().ChangeParent();
				Destroy(InstCarts[pos].GetComponent<SpringPosition>());
			}
		}
	}
	
	public void StartBattle()
	{
		applyButton.enabled = false;
		// The hero list is rebuilt from scratch. If it is still empty after every slot has been
		// asked for its card, nothing is sent.
		InteractionNetwork.ReadyMessage.heroes.Clear();
		
		for(int i = 0; i < slotMassive.Length; i++)
		{
			slotMassive[i].SendCart();
		}

		if(InteractionNetwork.ReadyMessage.heroes.Count == 0)
		{
			return;
		}
		
		Menu.component.SendReadyForBattle();
	}

	public void CloseWindow()
	{
		foreach(SlotCart slot in slotMassive)
		{
			slot.ResetSlot();
		}
		
		timeLabel.enabled = false;
		
		if(IsMultyBattle)
		{
			IsMultyBattle = false;
		}
	}

	public void AddNewCards(int[] cards)
	{
		for(int i = 0; i < cards.Length; i++)
		{
			InstCarts.Add(NGUITools.AddChild(gridCarts.gameObject, cartPrefab).GetComponent<PreBattleCart>());
			cartTransform.Add(InstCarts[InstCarts.Count - 1].transform);
			
			InstCarts[InstCarts.Count - 1].PosInMassive(cards[i]);
		}
	}

	public void OpponentReady()
	{
		spriteReadyEnemy.spriteName = "icon_ready";
		scaleReadyOpponent.enabled = false;
		scaleReadyOpponent.transform.localScale = Vector3.one;
	}
	
	public void HeroesIsSelect()
	{
		applyButton.enabled = false;
		applyButton.transform.localScale = Vector3.one;
		scaleReadyOpponent.enabled = true;
		buttonApply.enabled = false;
		Color colorButton = buttonApply.defaultColor;
		colorButton.a = 0.5f;
		spriteApply.color = colorButton;
	}

	public void UpdateApplyButton()
	{
		// The ready button's tween starts only while the button is enabled and every free slot
		// holds a card; paid slots are not checked.
		if(buttonApply.enabled)
		{
			for(int i = 0; i < GameVariables.variables.AvailableSlots; i++)
			{
				if(slotMassive[i].Child == null)
				{
					return;
				}
			}
			
			applyButton.enabled = true;
		}
	}
	
	void OnEnable()
	{
		if(IsInit)
		{			
	        applyButton.enabled = false;
			applyButton.transform.localScale = Vector3.one;
            fixedTime = Time.realtimeSinceStartup;
            foreach (SlotCart slot in slotMassive)
            {
                slot.ResetSlot();
            }
            
            // Later checks override earlier ones: duel beats train and standard, and a first
            // training session shows "learn".
            typeBattle.key = SavedVariables.variables.IsTrain ? "Train" : "standart";
			
			if(SavedVariables.variables.IsDuel)
			{
				typeBattle.key = "duel";
			}
			
			// The stored flag is a string, so any value other than "True" counts as not yet
			// trained.
			bool trainOnce = DataSystem.GetVariable("IsTraining", "False") == "True";
			
			if(SavedVariables.variables.IsTrain && !trainOnce)
			{
				typeBattle.key = "learn";
			}
			
			if(SavedVariables.variables.IsTrain)
			{
				filters.SetActive(true);
				filtersMulty1.SetActive(false);
				filtersMulty2.SetActive(false);
			}
			
			scaleReadyOpponent.enabled = false;
			scaleReadyOpponent.transform.localScale = Vector3.one;
			
			buttonApply.enabled = true;
			Color colorButton = buttonApply.defaultColor;
			colorButton.a = 1;
			spriteApply.color = colorButton;
	        
	        StartCoroutine(ButtonScale());
			StartCoroutine(UpdateWindow());
			StartCoroutine(UpdateCards());
		}
	}
	
	void OnDisable()
	{
		SavedVariables.variables.IsDuel = false;
        spriteReadyEnemy.spriteName = "icon_in_process";
        StopAllCoroutines();
	}
	
	IEnumerator UpdateCards()
    {
	    // After a delay, the grid is checked repeatedly. Children farther than distanceToRoot
	    // horizontally from the UI root are deactivated, and nearer ones are reactivated.
	    yield return new WaitForSeconds(ToStartUpdateCards);
        while(true)
        {
            yield return new WaitForSeconds(updateCardsTime);
            countChild = gridTransform.childCount;
			
			if(countChild != 0)
			{
			    for(int i = 0; i < countChild; i++)
			    {
			    	Transform child = gridTransform.GetChild(i);
					GameObject childObject = child.gameObject;
			    	float distance = Mathf.Abs(child.position.x - rootTransform.position.x);

			    	if(distance > distanceToRoot)
			    	{
			    		if(childObject.activeInHierarchy)
			    		{
			    			childObject.SetActive(false);
			    		}
			    	}
			    	else
			    	{			    		
			    		if(!childObject.activeInHierarchy)
			    		{
			    			childObject.SetActive(true);
			    		}
			    	}
			    }
            }
        }
    }
	
	IEnumerator UpdateWindow()
	{
		while(true)
		{
			yield return new WaitForSeconds(updateWindowTime);
			
			if(IsMultyBattle)
			{
				// Seconds left from 120: after 45.7 s this gives 74.3, truncated to 74, and it is
				// held at 0 once time runs out.
				int timer = (int)(120 - (Time.realtimeSinceStartup - countdownStart));
				
				if(timer < 0)
				{
					timer = 0;
				}
				
				timeLabel.text = timer.ToString();
			}
			
			gridCarts.repositionNow = true;
			
			countChild = gridTransform.childCount;
			
			// The page count follows the live child count. Pages are added or removed at the end
			// so the page indicator matches the grid.
			countPage = countChild / 4 + (countChild % 4 > 0 ? 1 : 0);
			
			if(countPage > pagesActive.Count)
			{
				for(int i = countPage - pagesActive.Count; i > 0; i--)
				{
					pagesActive.Add(NGUITools.AddChild(gridPage.gameObject, pagePrefab));
				}
				
				gridPage.repositionNow = true;
			}
			else if(countPage < pagesActive.Count)
			{
				for(int i = pagesActive.Count - countPage; i > 0; i--)
				{
					NGUITools.Destroy(pagesActive[pagesActive.Count - 1]);
					pagesActive.RemoveAt(pagesActive.Count - 1);
				}
				
				lbPages.UpdatePages();
				gridPage.repositionNow = true;
			}
			
			// The page grid is repositioned straight away only when the page count changed since
			// the last tick.
			if(savePage != countPage)
			{
				gridPage.Reposition();
			}
			
			savePage = countPage;
			
			// If no page is centred, the view snaps to the last page.
			if(scrollView.centerOnChild.centeredObject == null)
			{
				if(pagesActive.Count > 0)
				{
					scrollView.centerOnChild.CenterOn(pagesActive[pagesActive.Count - 1].transform);
				}
			}
		}
	}

	IEnumerator ButtonScale()
	{
		while(true)
        {
            yield return new WaitForSeconds(3);
			
			// Checked every 3 s: once 20 s have passed since the window opened, the ready button's
			// tween is switched on whatever the slot state.
			if(Time.realtimeSinceStartup - fixedTime > 20)
			{
				applyButton.enabled = true;
			}
		}
	}

    IEnumerator EndWindow()
    {
        // Used once from Start to hide the window after it has been built.
        yield return new WaitForSeconds(0.1f);
        mainGameObject.SetActive(false);
    }
}
