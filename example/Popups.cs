/*
 * Builds the popups that the flow and purchase managers show, and provides the small builders
 * every scene builder here uses. Each popup is a child of an inactive Prefabs holder and gets its
 * components' serialized fields through Set, which writes name/value pairs through
 * EngineHost.SetField. Build makes one root holder that survives scene loads and hands the
 * pre-game, out-of-moves, level-lost and gem store popups to Boot's managers; the other builders
 * return objects for their callers to place in fields.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

// The flow's popup prefabs, kept for the whole run, and the builders' helpers.
public static class Popups
{
	/// <summary>
	/// Called from Boot.Build while Boot is still inactive.
	/// </summary>
	public static void Build(GameObject boot)
	{
		// A root holder, so DontDestroyOnLoad can keep it; inactive, so the popup templates in it
		// don't run.
		GameObject holder = Prefabs(null);
		Object.DontDestroyOnLoad(holder);
		GameFlowCoordinator flow = boot.GetComponent<GameFlowCoordinator>();
		Set(flow, "m_preGamePopupPrefab", PreGame(holder));
		Set(flow, "m_outOfMovesPopupPrefab", OutOfMoves(holder));
		// Level lost needs only a Close button.
		Set(flow, "m_levelLostPopupPrefab", Dismissable(holder, "LevelLostPopup", "Close"));
		Set(boot.GetComponent<PurchaseSequenceController>(), "m_buyHardCurrencyPopupPrefab", GemStore(holder));
	}

	// The server's credit: its text and amount, the currency's icon and Accept.
	public static GameObject CreditMessage(GameObject holder)
	{
		GameObject popup = Child(holder, "CreditMessage");
		// Accept is the Message's button; the helper gets the text, the amount and both currency
		// icons.
		Set(popup.AddComponent<Message>(), "m_acceptButton", Button(popup, "Accept"));
		Set(popup.AddComponent<ServerCreditorMessageHelper>(), "m_messageText", Text(popup, "Text"), "m_valueText", Text(popup, "Value"),
			"m_softCurrencyIcon", Child(popup, "Beans"), "m_hardCurrencyIcon", Child(popup, "Gems"));
		return popup;
	}

	// A text showing the value it is given ("+5") until it goes back to the pool.
	private static GameObject Floater(GameObject holder, string name)
	{
		GameObject fx = Child(holder, name);
		// SetFXProperty writes to the same object's text, and the floater holds that setter.
		SetFXProperty label = fx.AddComponent<SetFXProperty>();
		Set(label, "m_valueTexts", new[] { fx.AddComponent<tk2dTextMesh>() });
		Set(fx.AddComponent<FXTextFloater>(), "m_valueSetters", new[] { label });
		return fx;
	}

	// The time-limited offer's popup: the offer's panel, its price and buy button.
	public static GameObject ShopOffer(GameObject holder)
	{
		GameObject popup = Child(holder, "ShopOfferPopup");
		ShopOfferPopUp offer = popup.AddComponent<ShopOfferPopUp>();
		// The panel goes under holder, not under the popup: it is the offer item template, kept
		// apart from the popup's Grid.
		GameObject panel = Child(holder, "OfferPanel");
		OfferDetailDisplay display = panel.AddComponent<OfferDetailDisplay>();
		Set(display, "m_nameText", Text(panel, "OfferName"));
		Set(display, "m_descriptionText", Text(panel, "Description"));
		Set(display, "m_countdownText", Text(panel, "TimeLeft"));
		Set(display, "m_costLabel", Cost(panel));
		Set(display, "m_buyButton", Button(panel, "Buy"));
		Set(offer, "m_offerItemPrefab", panel);
		Set(offer, "m_layoutGrid", Child(popup, "Grid").AddComponent<LayoutGrid>());
		Set(offer, "m_dismissUiItem", Button(popup, "Close"));
		return popup;
	}

	// The gem store: a tile for its one offer (its button buys it from the store); the views while
	// the store works and after it failed.
	private static GameObject GemStore(GameObject holder)
	{
		// Dismissable adds the UIPopUp that the store also takes as m_popup.
		GameObject popup = Dismissable(holder, "GemStorePopup", "Close");
		BuyHardCurrencyPopup store = popup.AddComponent<BuyHardCurrencyPopup>();
		Set(store, "m_popup", popup.GetComponent<UIPopUp>());
		Set(store, "m_purchasingHierarchy", View(popup, "Purchasing", "Waiting for the store"));
		Set(store, "m_failedHierarchy", View(popup, "Failed", "The purchase failed"));
		Set(store, "m_layoutGrid", Child(popup, "Grid").AddComponent<LayoutGrid>());
		// One product, gems50, granting 50 hard currency through its conclusion's default value,
		// with $1.99 as its price text.
		Set(store, "m_offers", new List<PotionPopOfferType> { new PotionPopOfferType { ProductId = "gems50", OfferText = "50 gems", PriceString = "$1.99", CurrencyType = PurchaseCurrency.HardCurrency, CurrencyAmountConclusion = new EligibilityConclusionInt { DefaultValue = 50 } } });
		// The tile is a separate template in holder, the store's product item prefab.
		GameObject tile = Child(holder, "GemTile");
		IAPProductItem item = tile.AddComponent<IAPProductItem>();
		Set(item, "m_uiItem", Button(tile, "BuyGems"));
		Set(item, "m_iconSprite", tile.AddComponent<MeshRenderer>());
		Set(item, "m_bannerHierarchy", Child(tile, "Banner"));
		foreach (string label in new[] { "nameLabel", "costLabel", "text01", "text02", "text03", "bannerText" })
		{
			// Field m_<label> gets a text child named <label>, e.g. m_costLabel and costLabel.
			Set(item, "m_" + label, Text(tile, label));
		}
		Set(store, "m_productItemPrefab", tile);
		return popup;
	}

	// A popup that a tap on its one button dismisses.
	public static GameObject Dismissable(GameObject holder, string name, string button)
	{
		GameObject popup = Child(holder, name);
		Set(popup.AddComponent<UIPopUp>(), "m_dismissButton", Button(popup, button));
		return popup;
	}

	private static GameObject PreGame(GameObject holder)
	{
		GameObject popup = Child(holder, "PreGamePopup");
		PreGamePopup preGame = popup.AddComponent<PreGamePopup>();
		Set(preGame, "m_playButton", Button(popup, "Play"));
		Set(preGame, "m_closeButton", Button(popup, "Close"));
		Set(preGame, "m_boostSelectionController", popup.AddComponent<BoostImpController>());
		return popup;
	}

	private static GameObject OutOfMoves(GameObject holder)
	{
		GameObject popup = Child(holder, "OutOfMovesPopup");
		OutOfMovesPopup outOfMoves = popup.AddComponent<OutOfMovesPopup>();
		Set(outOfMoves, "m_fxPrefab", Floater(holder, "MovesFX"));
		Set(outOfMoves, "m_giveUpButton", Button(popup, "GiveUp"));
		// Layout returns the invite layout, whose Invite button becomes the popup's invite-friends
		// button.
		Set(outOfMoves, "m_inviteFriendsButton", Button(Layout(outOfMoves, popup, "InviteFriends", "inviteFriends", "m_inviteFriendscostLabelDisplay"), "Invite"));
		Layout(outOfMoves, popup, "NoFriends", "noFriends", "m_noFriendsCostLabelDisplay");
		return popup;
	}

	// One of the two layouts: more moves, free continue, cost.
	private static GameObject Layout(OutOfMovesPopup popup, GameObject parent, string name, string field, string costField)
	{
		GameObject layout = Child(parent, name);
		// Field names are built from the stem: inviteFriends gives m_inviteFriendsHierarchy,
		// m_inviteFriendsMoreMovesButton and m_inviteFriendsUseFreeContinueButton.
		Set(popup, "m_" + field + "Hierarchy", layout);
		Set(popup, "m_" + field + "MoreMovesButton", Button(layout, "MoreMoves"));
		Set(popup, "m_" + field + "UseFreeContinueButton", Button(layout, "UseFreeContinue"));
		// The cost field is passed whole because its name breaks the stem's pattern:
		// m_inviteFriendscostLabelDisplay has a lowercase cost, m_noFriendsCostLabelDisplay an
		// uppercase one.
		Set(popup, costField, Cost(layout));
		return layout;
	}

	// A hidden view with a line of text.
	private static GameObject View(GameObject parent, string name, string text)
	{
		GameObject view = Child(parent, name);
		// The text child is named after the view plus Text; the view is hidden only after it is
		// filled.
		Text(view, name + "Text").text = text;
		view.SetActive(false);
		return view;
	}

	private static CostLabelDisplayController Cost(GameObject parent)
	{
		// A Cost child carrying the controller, with its own text mesh as the amount.
		CostLabelDisplayController cost = Child(parent, "Cost").AddComponent<CostLabelDisplayController>();
		Set(cost, "m_amountText", cost.gameObject.AddComponent<tk2dTextMesh>());
		return cost;
	}

	// An inactive holder of prefabs.
	public static GameObject Prefabs(GameObject parent)
	{
		// Its children stay active themselves but inactive in the hierarchy, so their scripts
		// don't run while they serve as templates.
		GameObject holder = Child(parent, "Prefabs");
		holder.SetActive(false);
		return holder;
	}

	// Fills serialized fields as the editor would: name, value, name, value...
	public static T Set<T>(T target, params object[] fields)
	{
		// Pairs are read in order: an odd count makes fields[i + 1] throw
		// IndexOutOfRangeException, and a name that isn't a string throws InvalidCastException.
		// Returns target so calls can be chained.
		for (int i = 0; i < fields.Length; i += 2)
		{
			EngineHost.SetField(target, (string)fields[i], fields[i + 1]);
		}
		return target;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// A null parent leaves the child at the scene root.
		if (parent != null)
		{
			// false keeps the new object's local position, rotation and scale instead of
			// preserving its world placement.
			child.transform.SetParent(parent.transform, false);
		}
		return child;
	}

	public static tk2dUIItem Button(GameObject parent, string name)
	{
		// A new child named name carrying a tk2dUIItem, the tap target that the popups' button
		// fields take.
		return Child(parent, name).AddComponent<tk2dUIItem>();
	}

	public static tk2dTextMesh Text(GameObject parent, string name)
	{
		// A new child named name carrying a tk2dTextMesh, returned so callers can set its text or
		// store it.
		return Child(parent, name).AddComponent<tk2dTextMesh>();
	}
}
