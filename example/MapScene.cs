/*
 * Builds the start, game and map scenes in code and supplies the area data and configuration they
 * read. AreaData wraps boards into a MapTemplate with one AreaDefinition per area; Install gives
 * the result to AreaDataManager and routes EngineHost's scene loads to Load, which picks a builder
 * by scene name. Configure fills the settings a server would send. BuildMap depends on an
 * installed level set and a selected area in SessionData, and lays out markers, scrolling, the
 * offer button and the map sequences under one root that is activated last.
 */
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using ZalviZo;
using static Popups;

// The scenes "Start" (the start screen), "Game" (the board) and each area's map ("Area1", ...).
public static class MapScene
{
	// A level set over its boards: levelsPerArea[i] levels in "Area<i+1>".
	public static AllAreaData AreaData(string levelSet, BoardTemplate[] boards, int[] levelsPerArea, params MapTemplateLockCondition[] gates)
	{
		// One template for all areas, holding every board and gate of the set.
		MapTemplate template = ScriptableObject.CreateInstance<MapTemplate>();
		template.m_boardTemplates = boards;
		template.m_lockConditions = gates;
		AreaDefinition[] areas = new AreaDefinition[levelsPerArea.Length];
		// Area i, counted from 0, is named Area<i+1>: levelsPerArea {3, 2} gives Area1 with 3
		// levels and Area2 with 2.
		for (int i = 0; i < areas.Length; i++)
		{
			areas[i] = ScriptableObject.CreateInstance<AreaDefinition>();
			Set(areas[i], "m_numLevels", levelsPerArea[i]);
			Set(areas[i], "m_sceneName", "Area" + (i + 1));
		}
		AllAreaData data = ScriptableObject.CreateInstance<AllAreaData>();
		Set(data, "m_mapTemplate", template);
		Set(data, "m_areaDefinitions", areas);
		// The level set is stored by its name string.
		Set(data, "m_levelSetReference", levelSet);
		return data;
	}

	// The level sets go to the boot's AreaDataManager; scenes load through Load from now on.
	public static void Install(params AllAreaData[] levelSets)
	{
		// Needs the boot's AreaDataManager to exist; replaces any level sets it held.
		Set(Singleton<AreaDataManager>.Instance, "m_allAreaData", levelSets);
		// From here on every scene load by name goes to Load below.
		EngineHost.SceneLoader = Load;
	}

	// What the server would send.
	public static void Configure()
	{
		// The two AdColony entries use the key names that Boot puts on AdColonyManager.
		Singleton<AppConfiguration>.Instance.SetConfiguration(new Dictionary<string, object> { { "HOURS_DISPLAY_CUTOFF", 24 }, { "ADCOLONY_APP_KEY_ANDROID", "adcolony-app-key" }, { "ADCOLONY_ZONES_ANDROID", "zone1,zone2" } });
		// The kill switch file: nothing switched off.
		Singleton<KillSwitchManager>.Instance.HandleModelLoaded(JsonConvert.DeserializeObject<KillSwitchModel>("{m_data:{}}"));
		// Ten continues of 5 moves each, priced in hard currency at 10 + 10i: 10 for the first,
		// 100 for the tenth. Configuration.Current.MiscData must already exist.
		List<Continue> continues = Configuration.Current.MiscData.Continues = new List<Continue>();
		for (int i = 0; i < 10; i++)
		{
			continues.Add(new Continue { m_numberOfMoves = 5, m_purchaseCurrency = PurchaseCurrency.HardCurrency, m_cost = 10 + 10 * i });
		}
	}

	public static void Load(string sceneName)
	{
		// Exact, case-sensitive names; any name other than Start and Game, such as Area1, builds a
		// map.
		if (sceneName == "Start")
		{
			// A null parent makes a root object; it stays inactive until its fields are set.
			GameObject root = Child(null, "StartScreen");
			root.SetActive(false);
			StartScreen screen = root.AddComponent<StartScreen>();
			tk2dUIItem start = Button(root, "Start");
			Set(screen, "m_startButton", start);
			Set(screen, "m_startButtonsToShow", new[] { start.gameObject });
			// The daily reward popup is a template in an inactive holder under the start screen,
			// giving 100 soft currency.
			GameObject daily = Child(Prefabs(root), "DailyRewardPopup");
			DailyRewardPopup reward = daily.AddComponent<DailyRewardPopup>();
			Set(reward, "m_claimButton", Button(daily, "Claim"));
			Set(reward, "m_reward", new PlayerReward { m_rewardType = PlayerRewardType.SoftCurrency, m_rewardValue = 100 });
			Set(screen, "m_dailyRewardPopup", daily);
			root.SetActive(true);
		}
		else if (sceneName == "Game")
		{
			// Uses LevelSet.Current.
			BoardScene.Build();
			// GameObject.Find sees only active objects, so this must follow BoardScene.Build,
			// which activates the root holding MovesCounter before returning.
			Set(new GameObject("PopupReferences").AddComponent<PopupUIReferenceHelper>(), "m_movesCounter", GameObject.Find("MovesCounter"));
		}
		else
		{
			BuildMap();
		}
	}

	// The current area's map: a node marker every 200 units up, the next area's marker above them.
	private static void BuildMap()
	{
		AreaSessionData session = Singleton<SessionData>.Instance.GetCurrentAreaSessionData();
		// The level count sizes the markers, the next-world position and the scroll range.
		int levels = session.GetCurrentlySelectedAreaDefinition().GetNumLevels();
		GameObject root = Child(null, "Map");
		root.SetActive(false);
		root.AddComponent<MapTemplateLockConditionNotifications>();
		GameObject prefabs = Prefabs(root);
		MapUIReferenceBreaker references = root.AddComponent<MapUIReferenceBreaker>();
		Set(references, "m_levelNodePrefab", LevelNodePrefab(prefabs));
		Set(references, "m_playerMapAvatarPrefab", Child(prefabs, "PlayerAvatar"));
		Set(references, "m_changeWorldPrefab", Child(prefabs, "ChangeWorld"));

		GameObject view = Child(root, "MapView");
		GameObject content = Child(view, "MapContent");
		LevelNodeMarker[] markers = new LevelNodeMarker[levels];
		for (int i = 0; i < levels; i++)
		{
			markers[i] = Child(content, "Marker" + i).AddComponent<LevelNodeMarker>();
			// 200 units apart: with 3 levels, markers at y 0, 200 and 400.
			markers[i].transform.localPosition = new Vector3(0, 200 * i, 0);
		}
		AreaMap map = content.AddComponent<AreaMap>();
		Set(map, "m_levelNodeMarkers", markers);
		Set(map, "m_startPortal", Child(content, "StartPortal"));
		Set(map, "m_darknessSprite", Child(content, "Darkness").AddComponent<tk2dSprite>());
		// Only areas before the last get a next-world marker: with 3 areas, indexes 0 and 1 do and
		// 2 does not.
		if (session.GetAreaDefinitionIndex() < Singleton<AreaDataManager>.Instance.GetAllAreaData(null).GetNumAreas() - 1)
		{
			Transform nextWorld = Child(content, "NextWorld").transform;
			// Just above the last marker: 3 levels put it at y 600.
			nextWorld.localPosition = new Vector3(0, 200 * levels, 0);
			Set(map, "m_nextWorldMarker", nextWorld);
		}
		MapScroller scroller = view.AddComponent<MapScroller>();
		Set(scroller, "m_content", content.transform);
		Set(scroller, "m_scrollArea", view.AddComponent<tk2dUIScrollableArea>());
		tk2dScrollAreaLimiter limiter = view.AddComponent<tk2dScrollAreaLimiter>();
		Set(limiter, "m_contentTransform", content.transform);
		Set(limiter, "m_axis", tk2dUIScrollableArea.Axes.YAxis);
		// The scroll runs from -200 per level up to 0, -600 with 3 levels, along Y only.
		Set(limiter, "m_scrollMinPosition", -200f * levels);
		Set(limiter, "m_scrollMaxPosition", 0f);

		MapOfferButton offer = Child(root, "OfferButton").AddComponent<MapOfferButton>();
		GameObject shown = Child(offer.gameObject, "Shown");
		GameObject banner = Child(shown, "DiscountBanner");
		Set(offer, "m_hierarchy", shown);
		Set(offer, "m_uiItem", Button(shown, "Offer"));
		Set(offer, "m_offerCountdown", Text(shown, "OfferTimeLeft"));
		Set(offer, "m_discountBannerHierarchy", banner);
		Set(offer, "m_discountBannerText", Text(banner, "Discount"));
		Set(offer, "m_discountBannerSprite", banner.AddComponent<MeshRenderer>());
		// The offer popup template is built into the map's inactive holder.
		Set(offer, "m_offerPopupPrefab", ShopOffer(prefabs));

		MapSequenceController sequences = Child(root, "MapSequences").AddComponent<MapSequenceController>();
		Set(sequences, "m_mapScroller", scroller);
		Set(sequences, "m_areaMap", map);
		Set(sequences, "m_playerStartTransform", Child(view, "PlayerStart").transform);
		foreach (string field in new[] { "m_portalActivator", "m_owlActivator", "m_darknessEffectActivator", "m_owlPostIntroActivator" })
		{
			// Substring(2) drops m_: m_owlActivator gets a child named owlActivator.
			Set(sequences, field, Child(root, field.Substring(2)));
		}
		// Every pause and duration half a second.
		foreach (FieldInfo field in typeof(MapSequenceController).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
		{
			// Only float-typed fields among the non-public instance fields; public fields are not
			// listed and keep their values.
			if (field.FieldType == typeof(float))
			{
				field.SetValue(sequences, 0.5f);
			}
		}
		// Activated after every field is set, the reflection pass included.
		root.SetActive(true);
	}

	private static GameObject LevelNodePrefab(GameObject prefabs)
	{
		// A template under the map's inactive holder.
		GameObject node = Child(prefabs, "LevelNode");
		LevelNode levelNode = node.AddComponent<LevelNode>();
		Set(levelNode, "m_uiItem", node.AddComponent<tk2dUIItem>());
		Set(levelNode, "m_numberText", Text(node, "Number"));
		Set(levelNode, "m_stars", new[] { Child(node, "Star1"), Child(node, "Star2"), Child(node, "Star3") });
		Set(levelNode, "m_levelLockedHiearchy", Child(node, "Locked"));
		Set(levelNode, "m_levelCompletedHierarchy", Child(node, "Completed"));
		Set(levelNode, "m_levelIsNextGameObject", Child(node, "Next"));
		// Gated serves both as the eligibility lock object and as the node's eligibility position.
		GameObject gated = Child(node, "Gated");
		Set(levelNode, "m_levelIsNextEligibilityLockGameObject", gated);
		Set(levelNode, "m_eligibilityNode", gated.transform);
		Set(levelNode, "m_friendDisplayTransform", Child(node, "Friends").transform);
		// The friend display is its own template in the holder, referenced by the node rather than
		// placed inside it.
		GameObject friends = Child(prefabs, "FriendDisplay");
		Set(friends.AddComponent<FriendMapDisplay>(), "m_namesText", friends.AddComponent<tk2dTextMesh>());
		Set(levelNode, "m_friendDisplayPrefab", friends);
		return node;
	}
}
