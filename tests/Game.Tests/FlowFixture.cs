/*
 * Sets up the map flow for tests: builds the boot scene, makes a "main" level set of blank boards
 * split into areas with optional gates, installs it in the map scene, and loads scenes with enough
 * frames stepped for them to run. Other helpers tap UI items, read a level node's state and shown
 * stars through private fields, and write completed levels and their completion times straight
 * into the saved progress. Gate waits are measured from those completion times, so tests move them
 * to open gates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// The flow's worlds: the boot scene, a level set "main" (blank boards unless given), the scenes.
public static class FlowFixture
{
	public static AllAreaData Boot(int[] levelsPerArea, bool configure = true, params MapTemplateLockCondition[] gates)
	{
		global::Boot.Build();
		AllAreaData data = AreaData("main", levelsPerArea, gates);
		MapScene.Install(data);
		if (configure)
		{
			MapScene.Configure();
		}
		// One Step after setup lets the boot objects run their Start.
		GameTest.Step();
		return data;
	}

	public static AllAreaData AreaData(string levelSet, int[] levelsPerArea, params MapTemplateLockCondition[] gates)
	{
		// One board per level across all areas: { 1, 2 } gives three boards, main0 to main2.
		BoardTemplate[] boards = new BoardTemplate[levelsPerArea.Sum()];
		for (int i = 0; i < boards.Length; i++)
		{
			boards[i] = ScriptableObject.CreateInstance<BoardTemplate>();
			// The name is the set name plus the flat index, matching the name a downloaded board
			// must have to replace that level.
			boards[i].name = levelSet + i;
		}
		return MapScene.AreaData(levelSet, boards, levelsPerArea, gates);
	}

	public static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		// LoadScene takes effect on a later frame, so two frames are stepped before returning.
		GameTest.Step(2);
	}

	// The last made (topmost) item of that name.
	public static void Tap(string name)
	{
		// Last throws if no item has the name, and the assertion fails if the click is not
		// handled.
		Xunit.Assert.True(Object.FindObjectsOfType<tk2dUIItem>().Last(i => i.name == name).SimulateClick());
	}

	public static LevelNode Node(int levelIndex)
	{
		return Object.FindObjectOfType<AreaMap>().GetLevelNodeForIndex(levelIndex);
	}

	public static string State(int levelIndex)
	{
		// m_state is read as an object and returned as its enum name, such as "Unlocked".
		return EngineHost.GetField(Node(levelIndex), "m_state").ToString();
	}

	public static int Stars(int levelIndex)
	{
		// The stars shown are the active ones among the node's star objects.
		return EngineHost.GetField<GameObject[]>(Node(levelIndex), "m_stars").Count(s => s.activeSelf);
	}

	// Levels 0 to count-1 of "main" completed (i%3+1 stars), the last one `ago` before now.
	public static void Complete(int count, TimeSpan ago = default(TimeSpan))
	{
		for (int i = 0; i < count; i++)
		{
			// Stars cycle 1, 2, 3: levels 0 to 4 get 1, 2, 3, 1, 2.
			SaveData.Instance.ProgressModel.CompleteLevel(new LevelReference("main", i), i % 3 + 1);
		}
		// Only the last level gets the chosen completion time; the others keep what CompleteLevel
		// gave them.
		CompletedAt(count - 1, DateTime.UtcNow - ago);
	}

	public static void CompletedAt(int levelIndex, DateTime utc)
	{
		// Overwrites the first completion time directly in the private per-set progress.
		EngineHost.GetField<Dictionary<string, PlayerProgressModel.LevelSetProgress>>(SaveData.Instance.ProgressModel, "m_levelSets")["main"].Levels[levelIndex].FirstCompletedTime = utc;
	}

	public static MapTemplateLockCondition Gate(int atLevel, int waitMinutes, EligibilityCondition.ConditionType condition)
	{
		// Builds the gate's visual prefab under the test prefabs with TimeRemaining and
		// Explanation/Text children, wired into a LevelEligibilityNodeView.
		GameObject gate = Popups.Child(GameTest.Prefabs(), "Gate");
		GameObject explanation = Popups.Child(gate, "Explanation");
		GameTest.Set(gate.AddComponent<LevelEligibilityNodeView>(), "m_timeRemainingText", Popups.Text(gate, "TimeRemaining"), "m_explanationHierarchy", explanation, "m_explanationText", Popups.Text(explanation, "Text"));
		// The wait is private, so it is set after the object initializer; the gate has exactly one
		// condition of the given type.
		return GameTest.Set(new MapTemplateLockCondition { m_atLevel = atLevel, m_visualPrefab = gate, m_eligibilityConditions = new[] { Condition(condition) } }, "m_waitTimeMinutes", waitMinutes);
	}

	public static EligibilityCondition Condition(EligibilityCondition.ConditionType type)
	{
		return new EligibilityCondition { Type = type };
	}
}
