/*
 * Builds the tutorial objects under the runner's GameObject and passes them to the runner and its
 * helpers through Set, with member names given as strings. Build has three parts: the character
 * display on a hidden layer, the camera switcher, and the boost highlight hooks. Then the runner
 * gets references to all of them. Tutorial builds a BoardTutorial asset in code from steps made by
 * Step, and every step field that an asset would hold gets a non-null value.
 */
using System;
using System.Reflection;
using UnityEngine;
using static Popups;

// The tutorial's part of the game scene, set on the runner: character, text and Continue button,
// finger pointers, camera switcher, HUD hooks (the boost buttons, by BoostType name).
public static class TutorialScene
{
    public static void Build(BoardTutorialRunner runner, tk2dCamera camera, InGameBoost[] boosts)
    {
        GameObject layer = Child(runner.gameObject, "TutorialsEnabled");
        // The layer starts inactive and stays so. Unity does not wake components added under an
        // inactive object until it is enabled, so their fields are filled before they first run.
        layer.SetActive(false);
        GameObject character = Child(layer, "Character");
        GameObject continueButton = Child(layer, "Continue");
        character.SetActive(false);
        continueButton.SetActive(false);
        CharacterDisplayController display = Child(layer, "CharacterDisplay").AddComponent<CharacterDisplayController>();
        Set(display, "m_character", character);
        Set(display, "m_text", Child(character, "Text").AddComponent<tk2dTextMesh>());
        Set(display, "m_continueButton", continueButton);
        // Each orientation gets three unit offsets: left, centre and right in landscape, and down,
        // centre and up in portrait.
        Set(display, "m_landscapePositions", new[] { -Vector3.right, Vector3.zero, Vector3.right });
        Set(display, "m_portraitPositions", new[] { Vector3.down, Vector3.zero, Vector3.up });

        GameObject switcherObject = Child(runner.gameObject, "CameraSwitcher");
        // The object stays inactive while its camera and zoom settings are set. It is then
        // activated, so the switcher first runs with them in place.
        switcherObject.SetActive(false);
        CameraSwitcher switcher = switcherObject.AddComponent<CameraSwitcher>();
        // When no camera is passed, a new tk2dCamera is made on a child named Camera.
        Set(switcher, "m_2dCamera", camera ?? Child(runner.gameObject, "Camera").AddComponent<tk2dCamera>());
        // ZoomSetting is private to CameraSwitcher, so its empty array has to be made through
        // reflection.
        Type zoomSetting = typeof(CameraSwitcher).GetNestedType("ZoomSetting", BindingFlags.NonPublic);
        Set(switcher, "m_zoomSettings", Array.CreateInstance(zoomSetting, 0));
        switcherObject.SetActive(true);

        HighlightableUI highlight = Child(runner.gameObject, "HighlightableUI").AddComponent<HighlightableUI>();
        // Names and elements are parallel arrays: index i pairs boost i's BoostType name with that
        // boost's GameObject.
        Set(highlight, "m_hookNames", Array.ConvertAll(boosts, b => b.GetBoostData().GetBoostType().ToString()));
        Set(highlight, "m_hookedElements", Array.ConvertAll(boosts, b => b.gameObject));

        Set(runner, "m_tutorialCharacter", display);
        Set(runner, "m_cameraSwitcher", switcher);
        Set(runner, "m_boardFingerPointer", Pointer("BoardFinger", layer));
        Set(runner, "m_uiFingerPointer", Pointer("UIFinger", layer));
        Set(runner, "m_continueButton", continueButton.AddComponent<tk2dUIItem>());
        Set(runner, "m_tutorialsEnabledHierarchy", layer);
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
        // The asset name and the id are the same string.
        tutorial.name = id;
        tutorial.SetId(id);
        tutorial.SetSequenceActions(steps);
        return tutorial;
    }

    private static FingerPointer Pointer(string name, GameObject layer)
    {
        GameObject go = Child(layer, name);
        FingerPointer pointer = go.AddComponent<FingerPointer>();
        Set(pointer, "m_touchArea", go.AddComponent<tk2dUIItem>());
        return pointer;
    }
}
