/*
 * Runs three timed map cutscenes as coroutines: the area intro, the outro that walks the avatar to
 * the next world marker, and the level-complete step from one node to the next. Each one locks the
 * map scroller and raises m_isShowingSequence at its start, and undoes both at its end. The outro
 * and level-complete paths also disable all input layers while they run. Pauses and durations are
 * inspector floats waited on with WaitForSeconds, and music cues are posted to WingroveRoot
 * between the steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalviZo;
using WingroveAudio;
using Holoville.HOTween;

public class MapSequenceController : Singleton<MapSequenceController>
{
    [SerializeField]
    private MapScroller m_mapScroller;

    [SerializeField]
    private AreaMap m_areaMap;

    [SerializeField]
    private tk2dUICamera m_mapUICamera;

    [SerializeField]
    private GameObject m_portalActivator;

    [SerializeField]
    private GameObject m_owlActivator;

    [SerializeField]
    private GameObject m_darknessEffectActivator;

	[SerializeField]
	private GameObject m_owlPostIntroActivator;

    [SerializeField]
    private Transform m_playerStartTransform;

    [SerializeField]
    private float m_introPreScrollPause;

    [SerializeField]
    private float m_introScrollDuration;

    [SerializeField]
    private float m_introPostScrollPause;

    [SerializeField]
    private float m_introPrePortalDelay;

    [SerializeField]
    private float m_introPostPortalOwlDelay;

    [SerializeField]
    private float m_introOwlDarknessDelay;

    [SerializeField]
    private float m_introOwlHideDelay;

    [SerializeField]
    private float m_introPortalHideDelay;

    [SerializeField]
    private float m_introPreShowPlayerPause;

    [SerializeField]
    private float m_introPrePlayerMovePause;

    [SerializeField]
    private float m_introPlayerMoveDuration;

    [SerializeField]
    private float m_outroPreShowStarsPause;

    [SerializeField]
    private float m_outroPostShowStarsPause;

    [SerializeField]
    private float m_outroOwlHideDelay;

    [SerializeField]
    private float m_outroPlayerMoveDuration;

    [SerializeField]
    private float m_outroScrollDuration;

    [SerializeField]
    private float m_levelCompletePreShowStarsPause;

    [SerializeField]
    private float m_levelCompletePreMapScrollPause;

    [SerializeField]
    private float m_levelCompletePreUnlockLevelPause;

    [SerializeField]
    private float m_levelCompletePrePlayerMovePause;

    [SerializeField]
    private float m_levelCompletePostSequencePause;

    [SerializeField]
    private float m_levelCompleteScrollDuration;

    [SerializeField]
    private float m_levelCompletePlayerMoveDuration;

    [SerializeField]
    private EaseType m_introPlayerMoveEasing = EaseType.EaseInOutQuad;

    [SerializeField]
    private EaseType m_outroPlayerMoveEasing = EaseType.EaseInOutQuad;

    [SerializeField]
    private EaseType m_levelCompletePlayerMoveEasing = EaseType.EaseInOutQuad;

    [SerializeField]
    private tk2dSprite m_fadeInSprite;

    [SerializeField]
    private GameObject m_fadeCamera;

    [SerializeField]
    private float m_fadeRate;

    /// <summary>
    /// Set as the first step of each sequence and cleared as its last, so it stays true across
    /// every yield in between.
    /// </summary>
    private bool m_isShowingSequence;

    /// <summary>
    /// Starts at the last level node at full brightness and scrolls to the first node while fading
    /// in. It then plays the portal, owl and darkness beat with music cues. Finally it places and
    /// reveals the player avatar and walks it to the current level.
    /// </summary>
    public IEnumerator DoMapIntroSequence()
    {
        m_isShowingSequence = true;

        if (m_fadeCamera != null)
        {
            m_fadeCamera.SetActive(true);
        }

        if (m_owlPostIntroActivator != null)
        {
            m_owlPostIntroActivator.SetActive(false);
        }

        m_mapScroller.Lock();
        // The instant snap to the last node gives the later ScrollTo toward the first node its
        // full travel.
        m_mapScroller.ScrollToInstant(m_areaMap.GetLastLevelNodeWorld().gameObject);

        m_areaMap.SetFullBright();

			// Enable this at the top as it appears relatively instantly, as well as later in the sequence 
			if ( Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetAreaDefinitionIndex() == 0 )
			{
				m_areaMap.EnableStartPortal();
			}

       // Make sure these portals are disabled, they may show for one frame otherwise
       if (m_portalActivator != null)
       {
           m_portalActivator.SetActive(false);
       }

       // Disable the UI camera whilst scrolling to let locked locations create a simpler batch
       if (m_mapUICamera != null)
       {
           m_mapUICamera.gameObject.SetActive(false);
       }

       yield return new WaitForSeconds(m_introPreScrollPause);

       // ScrollTo is not awaited. The scroll runs while the fade loop below counts down, and its
       // duration is waited for separately afterwards.
       m_mapScroller.ScrollTo(m_areaMap.GetFirstLevelNodeWorld().gameObject, m_introScrollDuration);

       if (m_fadeInSprite != null)
       {

            // Alpha drops by deltaTime times m_fadeRate each frame, so a rate of 2 clears the
            // black overlay in about half a second. The scroll-duration wait only starts after
            // this loop ends, so the two times add up.
            float alpha = 1;
            while (true)
            {
                alpha -= Time.deltaTime * m_fadeRate;
                m_fadeInSprite.color = new Color(0, 0, 0, alpha);
                if (alpha < 0)
                {
                    alpha = 0;
                    break;
                }
                yield return 0;
            }

           if (m_fadeCamera != null)
           {
               m_fadeCamera.SetActive(false);
           }

       }

       yield return new WaitForSeconds(m_introScrollDuration);

       yield return new WaitForSeconds(m_introPostScrollPause);

        // Music volume 

        WingroveRoot.Instance.PostEvent("OWLMUSICDOWN");

        yield return new WaitForSeconds(m_introPrePortalDelay);

        WingroveRoot.Instance.PostEvent("OWLINTRO");

       if (m_portalActivator != null)
       {
           m_portalActivator.CustomActivate(true);
       }

       yield return new WaitForSeconds(m_introPostPortalOwlDelay);

       if (m_owlActivator != null)
       {
           m_owlActivator.CustomActivate(true);
       }

       yield return new WaitForSeconds(m_introOwlDarknessDelay);

       WingroveRoot.Instance.PostEvent("OWLMUSICOFF");

       if (m_darknessEffectActivator != null)
       {
           m_darknessEffectActivator.CustomActivate(true);
       }

       m_areaMap.SetCurrentBrightness(false);

       // Splits m_introOwlHideDelay so the music comes back one second before the owl and darkness
       // hide. A delay of 4 posts the music cues at 3 seconds and hides them at 4.
       yield return new WaitForSeconds(m_introOwlHideDelay - 1);

       WingroveRoot.Instance.PostEvent("OWLMUSICON");
       WingroveRoot.Instance.PostEvent("OWLMUSICUP");

       yield return new WaitForSeconds(1);

       if (m_owlActivator != null)
       {
           m_owlActivator.CustomActivate(false);
       }

       if (m_darknessEffectActivator != null)
       {
           m_darknessEffectActivator.CustomActivate(false);
       }

       yield return new WaitForSeconds(m_introPortalHideDelay);

       // Disable this at the end, so it doesn't appear relatively instantly somewhere in the sequence 
		if (Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetAreaDefinitionIndex() == 0 && m_portalActivator != null)
       {
           // Outside the first area definition the portal stays active after the intro.
           m_portalActivator.CustomActivate(false);
       }

	   if (m_owlPostIntroActivator != null)
	   {
		   m_owlPostIntroActivator.SetActive(true);
	   }

       // Animate avatar instantly to where he needs to go, hidden from view
       if (m_playerStartTransform != null)
       {
			// Started but not awaited. The 0.01 second linear move places the avatar at the start
			// point, and the next line keeps it hidden.
			StartCoroutine(m_areaMap.AnimatePlayerAvatar(m_playerStartTransform, 0.01f, EaseType.Linear));
       }

       m_areaMap.SetPlayerAvatarVisible(false);

       // Display the locked state on the next level so if there's an unlock later you don't see a wrong state first 
       int nextLevelIndex = Singleton<SaveData>.Instance.StatusModel.CurrentLevel;
       // The next level comes from the saved status model's current level. A null node skips the
       // forced lock, the state update and the walk.
       LevelNode nextLevelNode = m_areaMap.GetLevelNodeForIndex(nextLevelIndex);
       if (nextLevelNode != null)
       {
           nextLevelNode.ForceDisplayLockedState();
       }

       // Turn the UI camera back on 
       if (m_mapUICamera != null)
       {
           m_mapUICamera.gameObject.SetActive(true);
       }

       // Update the locked / unlocked state now - if this level is unlocked this will bake in the lock check time to the session data 
       if (nextLevelNode != null)
       {
           // Runs after the forced lock and with the UI camera back on, so an unlocked level
           // changes from the locked look rather than showing its final state first.
           nextLevelNode.DisplayLockedUnlockedOrCurrentState(false);
       }

       yield return new WaitForSeconds(m_introPreShowPlayerPause);

       m_areaMap.SetPlayerAvatarVisible(true);
       if (nextLevelNode != null)
       {
           yield return new WaitForSeconds(m_introPrePlayerMovePause);

           // The avatar move is awaited, and then the same duration is waited again before the
           // scroller unlocks.
           yield return StartCoroutine(m_areaMap.AnimatePlayerAvatar(m_areaMap.GetLevelNodeWorldForIndex(nextLevelIndex).transform, m_introPlayerMoveDuration, m_introPlayerMoveEasing));

           yield return new WaitForSeconds(m_introPlayerMoveDuration);
       }

       m_mapScroller.Unlock();

       m_isShowingSequence = false;
    }

    /// <summary>
    /// Expects the saved current level to be one past the level just finished. It refreshes every
    /// other node, shows that level's state and stars, scrolls to nextWorldMarker, hides the
    /// post-intro owl and then walks the avatar to the marker.
    /// </summary>
    public IEnumerator DoMapOutroSequence(Transform nextWorldMarker)
    {
        m_isShowingSequence = true;

        m_mapScroller.Lock();

        // With a saved current level of 8, level 7 is treated as the one just completed.
        int completedLevelIndex = Singleton<SaveData>.Instance.StatusModel.CurrentLevel - 1;
        LevelNode completedLevelNode = m_areaMap.GetLevelNodeForIndex(completedLevelIndex);

        // Input stays disabled until EnableAllLayers near the end of the sequence.
        Singleton<InputLayerInterface>.Instance.DisableAllLayers();

        // Make sure we aren't refreshing the completed level node out from under any sequences
        List<LevelNode> excludedNodes = new List<LevelNode>() { completedLevelNode };

        // The completed node is left out of the bulk refresh so that its star reveal is not
        // overwritten. It is updated on its own on the next line.
        m_areaMap.RefreshLevelNodes(excludedNodes);

        completedLevelNode.DisplayLockedUnlockedOrCurrentState(true);

        m_areaMap.SetCurrentBrightness(false);

        yield return new WaitForSeconds(m_outroPreShowStarsPause);

        completedLevelNode.ShowStars(false);

        yield return new WaitForSeconds(m_outroPostShowStarsPause);

        // Not awaited. The m_outroScrollDuration wait on the next line covers it.
        m_mapScroller.ScrollTo(nextWorldMarker.gameObject, m_outroScrollDuration);

        yield return new WaitForSeconds(m_outroScrollDuration);

        // Music volume

        WingroveRoot.Instance.PostEvent("OWLOUTRO");

        WingroveRoot.Instance.PostEvent("OWLMUSICDOWN");

		if ( m_owlPostIntroActivator != null )
		{
			m_owlPostIntroActivator.CustomActivate ( false );
			
			// A zero hide delay is replaced by 3 seconds and written back to the field, so later
			// calls also wait 3 seconds.
			if ( m_outroOwlHideDelay == 0f )
			{
				m_outroOwlHideDelay = 3f;
			}
			
			yield return new WaitForSeconds ( m_outroOwlHideDelay );
		}

        // Awaited, so the music returns and input comes back only after the avatar move coroutine
        // finishes.
        yield return StartCoroutine ( m_areaMap.AnimatePlayerAvatar ( nextWorldMarker, m_outroPlayerMoveDuration, m_outroPlayerMoveEasing ) );

        WingroveRoot.Instance.PostEvent("OWLMUSICUP");

        m_mapScroller.Unlock();

        Singleton<InputLayerInterface>.Instance.EnableAllLayers();

        m_isShowingSequence = false;
    }

    /// <summary>
    /// Reads progress for the session's current level set. With progress 6, node 5 is the completed
    /// level and node 6 the next. It snaps to node 5, refreshes all nodes except these two, reveals
    /// node 5's stars, scrolls to node 6, unlocks it and moves the avatar there.
    /// </summary>
    public IEnumerator DoLevelCompleteSequence()
    {
        m_isShowingSequence = true;

        string levelSet = Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetCurrentLevelSet();
        int nextLevelIndex = Singleton<AreaDataManager>.Instance.GetLevelProgressForLevelSet(levelSet);
        int completedLevelIndex = nextLevelIndex - 1;

        LevelNode nextLevelNode = m_areaMap.GetLevelNodeForIndex(nextLevelIndex);
        LevelNode completedLevelNode = m_areaMap.GetLevelNodeForIndex(completedLevelIndex);

        Singleton<InputLayerInterface>.Instance.DisableAllLayers();

        m_mapScroller.Lock();

        // Snap back to previous level if the map has scrolled since showing
        m_mapScroller.ScrollToInstant(m_areaMap.GetLevelNodeWorldForIndex(completedLevelIndex).gameObject);

        // Make sure we don't show friends - when the map object is disabled there can be a slight delay in updating friends which can clutter up the sequence
        m_areaMap.SetCurrentBrightness(false);

        // Make sure we aren't refreshing the two level nodes out from under any sequences
        List<LevelNode> excludedNodes = new List<LevelNode>() { completedLevelNode, nextLevelNode };

        m_areaMap.RefreshLevelNodes(excludedNodes);

        // A null completed node skips the state and star steps, but the rest of the sequence still
        // runs.
        if (completedLevelNode != null)
        {
            // Build the score for the last level and show stars.
            completedLevelNode.DisplayLockedUnlockedOrCurrentState(true);
            yield return new WaitForSeconds(m_levelCompletePreShowStarsPause);
            completedLevelNode.ShowStars(false);
        }

        yield return new WaitForSeconds(m_levelCompletePreMapScrollPause);

        // May have just finished the last level
        LevelNodeMarker nextLevelNodeWorld = m_areaMap.GetLevelNodeWorldForIndex(nextLevelIndex);
        if (nextLevelNodeWorld != null)
        {
            // Scroll map to the next level display
            m_mapScroller.ScrollTo(nextLevelNodeWorld.gameObject, m_levelCompleteScrollDuration);

            yield return new WaitForSeconds(m_levelCompletePreUnlockLevelPause);
        }

        // With no next node, the unlock, the avatar move and the closing pauses are all skipped,
        // and input comes back straight away.
        if (nextLevelNode != null)
        {
            // Unlock the next level
            nextLevelNode.DisplayLockedUnlockedOrCurrentState(false);

            yield return new WaitForSeconds(m_levelCompletePrePlayerMovePause);

            // Animate the players avatar between the two.
            yield return StartCoroutine(m_areaMap.MovePlayerToLevel(nextLevelIndex, m_levelCompletePlayerMoveDuration, m_levelCompletePlayerMoveEasing));

            // This waits the move duration again on top of the awaited MovePlayerToLevel
            // coroutine.
            yield return new WaitForSeconds(m_levelCompletePlayerMoveDuration);

            yield return new WaitForSeconds(m_levelCompletePostSequencePause);
        }

        // Input is restored before the scroller unlocks. Both happen whether or not a next level
        // existed.
        Singleton<InputLayerInterface>.Instance.EnableAllLayers();

        m_mapScroller.Unlock();

        m_isShowingSequence = false;
    }

    /// <summary>
    /// Read-only view of m_isShowingSequence.
    /// </summary>
    public bool IsShowingSequence
    {
        get
        {
            return m_isShowingSequence;
        }
    }
}
