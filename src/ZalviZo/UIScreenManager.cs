using UnityEngine;
using System;

namespace ZalviZo
{
	/// <summary>
	/// Shows one UIScreen at a time and tells listeners which screen was shown.
	/// </summary>
	public class UIScreenManager : Singleton<UIScreenManager>
	{
		public event Action<UIScreen> OnScreenShown;

		private UIScreen	m_currentScreen;

		/// <summary>
		/// Hides the screen shown before (if it is another one), shows this one and raises
		/// OnScreenShown.
		/// </summary>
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
