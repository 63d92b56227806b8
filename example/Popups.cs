using UnityEngine;
using ZalviZo;

// The flow's popup prefabs, kept for the whole run, and the builders' helpers.
public static class Popups
{
	public static void Build(GameObject boot)
	{
		GameObject holder = Prefabs(null);
		Object.DontDestroyOnLoad(holder);
		GameFlowCoordinator flow = boot.GetComponent<GameFlowCoordinator>();
		Set(flow, "m_preGamePopupPrefab", PreGame(holder));
		Set(flow, "m_outOfMovesPopupPrefab", OutOfMoves(holder));
		Set(flow, "m_levelLostPopupPrefab", Dismissable(holder, "LevelLostPopup", "Close"));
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
		Set(outOfMoves, "m_fxPrefab", Child(holder, "MovesFX"));
		Set(outOfMoves, "m_giveUpButton", Button(popup, "GiveUp"));
		Set(outOfMoves, "m_inviteFriendsButton", Button(Layout(outOfMoves, popup, "InviteFriends", "inviteFriends", "m_inviteFriendscostLabelDisplay"), "Invite"));
		Layout(outOfMoves, popup, "NoFriends", "noFriends", "m_noFriendsCostLabelDisplay");
		return popup;
	}

	// One of the two layouts: more moves, free continue, cost.
	private static GameObject Layout(OutOfMovesPopup popup, GameObject parent, string name, string field, string costField)
	{
		GameObject layout = Child(parent, name);
		Set(popup, "m_" + field + "Hierarchy", layout);
		Set(popup, "m_" + field + "MoreMovesButton", Button(layout, "MoreMoves"));
		Set(popup, "m_" + field + "UseFreeContinueButton", Button(layout, "UseFreeContinue"));
		CostLabelDisplayController cost = Child(layout, "Cost").AddComponent<CostLabelDisplayController>();
		Set(cost, "m_amountText", cost.gameObject.AddComponent<tk2dTextMesh>());
		Set(popup, costField, cost);
		return layout;
	}

	// An inactive holder of prefabs.
	public static GameObject Prefabs(GameObject parent)
	{
		GameObject holder = Child(parent, "Prefabs");
		holder.SetActive(false);
		return holder;
	}

	public static void Set(object target, string field, object value)
	{
		EngineHost.SetField(target, field, value);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		if (parent != null)
		{
			child.transform.SetParent(parent.transform, false);
		}
		return child;
	}

	public static tk2dUIItem Button(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<tk2dUIItem>();
	}

	public static tk2dTextMesh Text(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<tk2dTextMesh>();
	}
}
