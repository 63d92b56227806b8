/*
 * Base for the tutorial tests. From the moment each test object is built, it counts tutorial
 * starts and completions and records boost space selections. It also exposes the runner's private
 * parts, such as the finger pointers, continue button, camera and character text, through
 * reflection. Tests build steps with Action, Text and Wait, then call Begin, which puts the steps
 * on a level template and sets the level up. Boosts() is called before Begin when a step points at
 * a boost button, so that its hook names are registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Kind = BoardTutorial.SequenceAction;
using Act = BoardTutorial.BoardSequenceAction;

// The game scene with its tutorial parts; a level whose template carries the tutorial is set up as
// a round sets it up, and the runner starts as the board starts it.
public abstract class TutorialTest : BoardTest
{
    /// <summary>
    /// Raised by the runner's start and complete events; a test that runs one full tutorial expects
    /// 1 and 1.
    /// </summary>
    protected int Starts, Completes;
    protected readonly List<string> Selected = new List<string>();

    protected TutorialTest()
    {
        Runner.OnTutorialStart += () => Starts++;
        Runner.OnTutorialComplete += () => Completes++;
        // Each selection is stored as "x,y x,y", with - standing for a missing second space.
        InGameBoostController.Instance.OnSpacesSelected += (a, b) => Selected.Add(Cell(a) + " " + Cell(b));
    }

    protected static BoardTutorialRunner Runner => BoardTutorialRunner.Instance;
    protected static FingerPointer BoardFinger => Field<FingerPointer>(Runner, "m_boardFingerPointer");
    protected static FingerPointer UIFinger => Field<FingerPointer>(Runner, "m_uiFingerPointer");
    protected static tk2dUIItem Continue => Field<tk2dUIItem>(Runner, "m_continueButton");
    protected static CameraSwitcher Switcher => Field<CameraSwitcher>(Runner, "m_cameraSwitcher");
    protected static tk2dCamera Camera => Field<tk2dCamera>(Switcher, "m_2dCamera");
    private static CharacterDisplayController Display => Field<CharacterDisplayController>(Runner, "m_tutorialCharacter");
    protected static string ShownText => Field<tk2dTextMesh>(Display, "m_text").text;
    protected static bool CharacterShown => Field<GameObject>(Display, "m_character").activeInHierarchy;

    /// <summary>
    /// Reads a private field of the target by name.
    /// </summary>
    private static T Field<T>(object target, string field) => EngineHost.GetField<T>(target, field);
    protected static bool Tap(Component item) => item.GetComponent<tk2dUIItem>().SimulateClick();

    // Sets the level up with the tutorial (on BoardPlayTests.TwoMoves) and steps past its opening.
    protected void Begin(params Act[] steps)
    {
        BoardTemplate template = Template(20, BoardPlayTests.TwoMoves);
        template.m_boardTutorial = TutorialScene.Tutorial("tutorial", steps);
        SetUp(template);
        Step(6);
    }

    /// <summary>
    /// xA and yA fill both the swap hint's first cell and the zoom cell, so one helper serves move
    /// prompts, boost prompts and zoom steps alike.
    /// </summary>
    protected static Act Action(Kind kind, int xA = 0, int yA = 0, int xB = 0, int yB = 0, string hook = null)
    {
        Act step = TutorialScene.Step(kind);
        step.m_uiElementHookName = hook;
        step.m_swapHintXA = step.m_gridZoomX = xA;
        step.m_swapHintYA = step.m_gridZoomY = yA;
        step.m_swapHintXB = xB;
        step.m_swapHintYB = yB;
        return step;
    }

    protected static Act Text(bool useContinue, params string[] keys)
    {
        Act step = Action(Kind.ShowTutorialText);
        step.m_textKeys = keys;
        step.m_useContinueButton = useContinue;
        return step;
    }

    protected static Act Wait(float seconds)
    {
        Act step = Action(Kind.Wait);
        step.m_waitTime = seconds;
        return step;
    }

    // The HUD's boost buttons (remove piece, swap), hooked by their BoostType names.
    protected static InGameBoost[] Boosts()
    {
        // Each button is a new object named after its BoostType and wired with BoostData of that
        // type.
        InGameBoost[] boosts = Array.ConvertAll(new[] { BoostType.RemovePiece, BoostType.Swapsie }, t => PopupFixture.Wire(new GameObject(t.ToString()).AddComponent<InGameBoost>(), "m_boostData", Set(new BoostData(), "m_boostType", t)));
        Set(HighlightableUI.Instance, "m_hookNames", new[] { "RemovePiece", "Swapsie" }, "m_hookedElements", Array.ConvertAll(boosts, b => b.gameObject));
        // Moves the swap button off the origin so the two buttons sit at different positions and a
        // test can tell which one the UI finger points at.
        boosts[1].transform.position = Vector3.right;
        Step();
        return boosts;
    }

    protected static bool Press(InGameBoost boost) => Field<tk2dUIItem>(boost, "m_button").SimulateClick();

    /// <summary>
    /// Null stands for no second space, as in a remove-piece selection.
    /// </summary>
    private static string Cell(GameBoardSpace space) => space == null ? "-" : space.GetX() + "," + space.GetY();
}
