using UnityEngine;
using System;

namespace ZalviZo
{
	// Shows one UIScreen at a time.
	public class UIScreenManager : Singleton<UIScreenManager>
	{
		public event Action<UIScreen> OnScreenShown;

		private UIScreen	m_currentScreen;

		// Called by the game's screens (UI this project lacks) when one is opened.
		public void ShowScreen(UIScreen screen)
		{
			if(m_currentScreen != null && m_currentScreen != screen)
			{
				m_currentScreen.gameObject.SetActive(false);
			}

			m_currentScreen = screen;

			if(screen != null)
			{
				screen.gameObject.SetActive(true);
			}

			if(OnScreenShown != null)
			{
				OnScreenShown(screen);
			}
		}
	}
}
