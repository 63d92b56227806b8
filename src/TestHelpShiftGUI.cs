/*
 * A debug IMGUI panel that draws four full-width, 128-pixel-tall buttons every GUI pass and calls
 * the matching HelpshiftManager method when one is clicked.
 */
using UnityEngine;

public class TestHelpShiftGUI : MonoBehaviour 
{
    [SerializeField]
    private HelpshiftManager m_helpshift;
    
    /// <summary>
    /// GUILayout.Button returns true only in the pass where the click happens, so each action runs
    /// once per click.
    /// </summary>
    private void OnGUI()
	{
		bool faqButton = GUILayout.Button  ("FAQ", GUILayout.ExpandWidth(true), GUILayout.Height( 128));
		bool conversationButton = GUILayout.Button  ("CONVERSATION", GUILayout.ExpandWidth(true), GUILayout.Height( 128));
		bool showFAQ1Button = GUILayout.Button  ("SHOW FAQ 1", GUILayout.ExpandWidth(true), GUILayout.Height( 128));	
        bool showBillingFAQSection = GUILayout.Button  ("SHOW BILLING FAQ SECTION", GUILayout.ExpandWidth(true), GUILayout.Height( 128));	

		if (faqButton)
		{
			m_helpshift.ShowFAQs();
		}
		
		if(conversationButton)
		{
			m_helpshift.ShowConversation();
		}
		
		if (showFAQ1Button)
		{
			// FAQ and section ids are passed through exactly as written.
			m_helpshift.ShowFAQ("1");
		}
        
        if (showBillingFAQSection)
        {
            m_helpshift.ShowFAQSection("#2");
        }
	}
}
