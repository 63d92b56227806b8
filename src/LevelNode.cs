/*
 * Drives one level button on an area map. SetUp builds a level reference from the index and set,
 * spawns the lock-condition view whose level matches, then picks one of four visual states from
 * save settings, area progress and that lock condition, and shows the earned stars. A click
 * re-checks the state and either hands off to the lock-condition view or asks the game flow
 * coordinator to select the level. Friend avatars are spawned lazily under their own transform and
 * can be cleared. Every method that reads m_levelReference needs SetUp to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using WingroveAudio;
using ZalviZo;

// Responsible for displaying the current node visual state.
public class LevelNode : MonoBehaviour
{
    /// <summary>
    /// Locked is before the progress point. Unlocked is already beaten, or every level unlocked by
    /// settings. IsNextLevel is the progress point itself. NextLevelEligibilityLocked is the
    /// progress point while its lock condition fails.
    /// </summary>
    private enum CurrentState
    {
        Locked,
        Unlocked,
        IsNextLevel,
        NextLevelEligibilityLocked
    };

    private int m_score;
    private LevelReference m_levelReference;

    [SerializeField]
    private tk2dUIItem m_uiItem;

    [SerializeField]
    private GameObject[] m_stars;

    [SerializeField]
    private tk2dTextMesh m_numberText;

    // Visual states
    [SerializeField]
    private GameObject m_levelLockedHiearchy;
    [SerializeField]
    private GameObject m_levelCompletedHierarchy;
    [SerializeField]
    private GameObject m_levelIsNextGameObject;
    [SerializeField]
    private GameObject m_levelIsNextEligibilityLockGameObject;

    // Friends on level node
    [SerializeField]
    private GameObject m_friendDisplayPrefab;
    [SerializeField]
    private Transform m_friendDisplayTransform;

    [SerializeField]
    private Transform m_eligibilityNode;
    private GameObject m_eligibiltyRequirementDisplay;

    private FriendMapDisplay m_friendMapDisplay;
    /// <summary>
    /// Lock condition whose m_atLevel equals this node's index, or null when none matches. Both it
    /// and the spawned requirement display are set in the same block of SetUpEligibilityView.
    /// </summary>
    private MapTemplateLockCondition m_eligiblity;

    private CurrentState m_state;

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so a destroyed node no longer receives clicks.
        m_uiItem.OnClick += this.EnterLevel;
    }

    /// <summary>
    /// Must run before any other public method. Eligibility is set up before the state update
    /// because the state check reads m_eligiblity.
    /// </summary>
    public void SetUp(int levelIndex, string levelSet)
    {
        m_levelReference = new LevelReference(levelSet, levelIndex);

        // The object name holds the zero-based index while the label is one-based, so index 4 is
        // named "4" and labelled "5".
        this.name = levelIndex.ToString();

        m_numberText.text = (levelIndex + 1).ToString();

        // Setup eligibility 
        SetUpEligibilityView();

        // Display locked / unlocked state
        DisplayLockedUnlockedOrCurrentState(true);

        // Display the stars
        ShowStars(true);
    }

    /// <summary>
    /// Scans the current set's map template for a lock condition at this node's index. The loop
    /// never stops early, so with duplicates the last match wins. With a match, its prefab is
    /// spawned under m_eligibilityNode with zero local position and unit scale, and its
    /// LevelEligibilityNodeView is set up with the condition. With no match nothing is spawned and
    /// m_eligiblity stays null.
    /// </summary>
    private void SetUpEligibilityView()
    {
        MapTemplate templateForCurrentSet = Singleton<AreaDataManager>.Instance.GetAllAreaData(m_levelReference.GetLevelSet()).GetMapTemplate();
        MapTemplateLockCondition foundEligibility = null;
        foreach (MapTemplateLockCondition eligibility in templateForCurrentSet.m_lockConditions)
        {
            if (eligibility.m_atLevel == m_levelReference.GetIndex())
            {
                foundEligibility = eligibility;
            }
        }

        if (foundEligibility != null)
        {
            m_eligiblity = foundEligibility;

            // Spawn the visual prefab 
            m_eligibiltyRequirementDisplay = GameObject.Instantiate(foundEligibility.m_visualPrefab);
            m_eligibiltyRequirementDisplay.transform.parent = m_eligibilityNode;
            m_eligibiltyRequirementDisplay.transform.localPosition = Vector3.zero;
            m_eligibiltyRequirementDisplay.transform.localScale = Vector3.one;
            m_eligibiltyRequirementDisplay.GetComponent<LevelEligibilityNodeView>().SetUp(foundEligibility);
        }
    }

    /// <summary>
    /// While gate-locked, the state is rebuilt every frame so the node switches to IsNextLevel as
    /// soon as Passes succeeds, for example once a wait time runs out. Other states are not polled.
    /// </summary>
    void Update()
    {
        if (m_state == CurrentState.NextLevelEligibilityLocked)
        {
            this.DisplayLockedUnlockedOrCurrentState(true);
        }
    }

    // Make sure the play visual state matches the now current progress index.
    public void DisplayLockedUnlockedOrCurrentState(bool instant)
    {
        // The unlock-all setting overrides both progress and lock conditions.
        if (Singleton<SaveData>.Instance.SettingsModel.UnlockAllLevels)
        {
            m_state = CurrentState.Unlocked;
        }
        else
        {
            // Compares set progress with this node's index. With progress 5, node 5 is the next
            // level, node 3 is Unlocked and node 7 is Locked.
            int currentProgressForLevelSet = Singleton<AreaDataManager>.Instance.GetLevelProgressForLevelSet(m_levelReference.GetLevelSet());

            if (currentProgressForLevelSet == m_levelReference.GetIndex())
            {
                // The lock condition is evaluated against the session's current level set, not the
                // set stored in m_levelReference.
                if (m_eligiblity != null && !m_eligiblity.Passes(Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetCurrentLevelSet()))
                {
                    m_state = CurrentState.NextLevelEligibilityLocked;
                }
                else
                {
                    m_state = CurrentState.IsNextLevel;
                }
            }
            else if (currentProgressForLevelSet > m_levelReference.GetIndex())
            {
                // Already beaten
                m_state = CurrentState.Unlocked;
            }
            else
            {
                // Still haven't beaten the level before this
                m_state = CurrentState.Locked;
            }
        }

        // Now set the display state
        if (instant)
        {
            // Exactly one of the four objects ends up active. The non-instant branch routes the
            // same flags through CustomActivate instead of SetActive.
            m_levelLockedHiearchy.SetActive(m_state == CurrentState.Locked);
            m_levelCompletedHierarchy.SetActive(m_state == CurrentState.Unlocked);
            m_levelIsNextGameObject.SetActive(m_state == CurrentState.IsNextLevel);
            m_levelIsNextEligibilityLockGameObject.SetActive(m_state == CurrentState.NextLevelEligibilityLocked);
        }
        else
        {
            m_levelLockedHiearchy.CustomActivate(m_state == CurrentState.Locked);
            m_levelCompletedHierarchy.CustomActivate(m_state == CurrentState.Unlocked);
            m_levelIsNextGameObject.CustomActivate(m_state == CurrentState.IsNextLevel);
            m_levelIsNextEligibilityLockGameObject.CustomActivate(m_state == CurrentState.NextLevelEligibilityLocked);
        }
    }

    private void EnterLevel()
    {
        // Re-evaluates first, so the click acts on current progress and gate status rather than on
        // the last drawn state.
        DisplayLockedUnlockedOrCurrentState(true);

        if (m_state == CurrentState.NextLevelEligibilityLocked)
        {
            // The requirement display exists in this state because the state needs a non-null
            // m_eligiblity, and both are assigned together.
            m_eligibiltyRequirementDisplay.GetComponent<LevelEligibilityNodeView>().HandleOnClick();
        }
        else if (m_state != CurrentState.Locked)
        {
            // Selecting is skipped while a popup is up, a round is running or a scene transition
            // is showing. Locked nodes ignore clicks entirely.
            if (!Singleton<UIPopupManager>.Instance.IsCurrentlyShowingPopup)
            {
                if (!Singleton<GameFlowCoordinator>.Instance.IsRoundRunning())
                {
                    if (!Singleton<SceneTransitionManager>.Instance.IsShowing())
                    {
                        // Populate session data with the needed information to enter this level
                        Singleton<GameFlowCoordinator>.Instance.SelectLevel(m_levelReference, false);
                    }
                }
            }
        }
    }

    // Show stars for your current progress since you reached this level.
    public void ShowStars(bool instant)
    {
        PlayerProgressModel playerProgress = Singleton<SaveData>.Instance.ProgressModel;
        int starsForThisLevel = playerProgress.GetStarsForLevel(m_levelReference);

        // Star i is shown when i + 1 is within the saved count. With 2 stars and three star
        // objects, the first two are on and the third is off.
        for (int i = 0; i < m_stars.Length; i++)
        {
            if (instant)
            {
                m_stars[i].SetActive((i + 1) <= starsForThisLevel);
            }
            else
            {
                m_stars[i].CustomActivate((i + 1) <= starsForThisLevel);
            }
        }
    }

    // Make sure the level node shows locked state
    public void ForceDisplayLockedState()
    {
        // Sets the locked look without consulting progress. The intro sequence calls it before a
        // non-instant state update, so that update starts from the locked look.
        m_levelLockedHiearchy.SetActive(true);
        m_levelCompletedHierarchy.SetActive(false);
        m_levelIsNextGameObject.SetActive(false);

        for (int i = 0; i < m_stars.Length; i++)
        {
            m_stars[i].SetActive(false);
        }
    }

    public void ClearFriends()
    {
        // Destroys the spawned friend display, if any, and nulls the field so the next
        // DisplayFriends spawns a fresh one.
        if (m_friendMapDisplay != null)
        {
            GameObject.Destroy(m_friendMapDisplay.gameObject);
            m_friendMapDisplay = null;
        }
    }

    public void DisplayFriends(List<PlayerStatusModel> friendStatusModels)
    {
        // An empty list returns without touching an existing display, so old friends stay shown
        // until ClearFriends runs.
        if (friendStatusModels.Count > 0)
        {
            // The display is spawned once under m_friendDisplayTransform and reused on later
            // calls.
            if (m_friendMapDisplay == null)
            {
                GameObject friendMapDisplayInstance = SpawningHelpers.InstantiateUnderWithPrefabTransforms(m_friendDisplayPrefab, m_friendDisplayTransform);
                m_friendMapDisplay = friendMapDisplayInstance.GetComponent<FriendMapDisplay>();
            }

            m_friendMapDisplay.DisplayFriends(friendStatusModels);
        }
    }

    private void OnDestroy()
    {
        m_uiItem.OnClick -= this.EnterLevel;
    }

    public int GetLevelIndex()
    {
        // Valid only after SetUp has created the level reference.
        return m_levelReference.GetIndex();
    }
}
