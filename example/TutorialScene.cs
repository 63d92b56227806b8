using System;
using System.Reflection;
using UnityEngine;

// The tutorial's part of the game scene, set on the runner: character, text and Continue button,
// finger pointers, camera switcher, HUD hooks (the boost buttons, by BoostType name).
public static class TutorialScene
{
    public static void Build(BoardTutorialRunner runner, tk2dCamera camera, InGameBoost[] boosts)
    {
        GameObject layer = Child("TutorialsEnabled", runner.gameObject);
        layer.SetActive(false);
        GameObject character = Child("Character", layer);
        GameObject continueButton = Child("Continue", layer);
        character.SetActive(false);
        continueButton.SetActive(false);
        CharacterDisplayController display = Child("CharacterDisplay", layer).AddComponent<CharacterDisplayController>();
        EngineHost.SetField(display, "m_character", character);
        EngineHost.SetField(display, "m_text", Child("Text", character).AddComponent<tk2dTextMesh>());
        EngineHost.SetField(display, "m_continueButton", continueButton);
        EngineHost.SetField(display, "m_landscapePositions", new[] { -Vector3.right, Vector3.zero, Vector3.right });
        EngineHost.SetField(display, "m_portraitPositions", new[] { Vector3.down, Vector3.zero, Vector3.up });

        GameObject switcherObject = Child("CameraSwitcher", runner.gameObject);
        switcherObject.SetActive(false);
        CameraSwitcher switcher = switcherObject.AddComponent<CameraSwitcher>();
        EngineHost.SetField(switcher, "m_2dCamera", camera ?? Child("Camera", runner.gameObject).AddComponent<tk2dCamera>());
        Type zoomSetting = typeof(CameraSwitcher).GetNestedType("ZoomSetting", BindingFlags.NonPublic);
        EngineHost.SetField(switcher, "m_zoomSettings", Array.CreateInstance(zoomSetting, 0));
        switcherObject.SetActive(true);

        HighlightableUI highlight = Child("HighlightableUI", runner.gameObject).AddComponent<HighlightableUI>();
        EngineHost.SetField(highlight, "m_hookNames", Array.ConvertAll(boosts, b => b.GetBoostData().GetBoostType().ToString()));
        EngineHost.SetField(highlight, "m_hookedElements", Array.ConvertAll(boosts, b => b.gameObject));

        EngineHost.SetField(runner, "m_tutorialCharacter", display);
        EngineHost.SetField(runner, "m_cameraSwitcher", switcher);
        EngineHost.SetField(runner, "m_boardFingerPointer", Pointer("BoardFinger", layer));
        EngineHost.SetField(runner, "m_uiFingerPointer", Pointer("UIFinger", layer));
        EngineHost.SetField(runner, "m_continueButton", continueButton.AddComponent<tk2dUIItem>());
        EngineHost.SetField(runner, "m_tutorialsEnabledHierarchy", layer);
    }

    // A step with what Unity gives an asset's unset fields (empty references, texts and reward).
    public static BoardTutorial.BoardSequenceAction Step(BoardTutorial.SequenceAction kind)
    {
        BoardTutorial.BoardSequenceAction step = new BoardTutorial.BoardSequenceAction();
        step.m_sequenceAction = kind;
        step.m_textKeys = new string[0];
        step.m_movePromptHighlightMaskREF = new PrefabReference(null);
        step.m_secondMovePromptHighlightMaskREF = new PrefabReference(null);
        step.m_rewardToGive = new PlayerReward();
        return step;
    }

    public static BoardTutorial Tutorial(string id, params BoardTutorial.BoardSequenceAction[] steps)
    {
        BoardTutorial tutorial = ScriptableObject.CreateInstance<BoardTutorial>();
        tutorial.name = id;
        tutorial.SetId(id);
        tutorial.SetSequenceActions(steps);
        return tutorial;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    private static FingerPointer Pointer(string name, GameObject layer)
    {
        GameObject go = Child(name, layer);
        EngineHost.SetField(go.AddComponent<FingerPointer>(), "m_touchArea", go.AddComponent<tk2dUIItem>());
        return go.GetComponent<FingerPointer>();
    }
}
