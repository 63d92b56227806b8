using UnityEngine;

namespace ZalviZo
{
	/// <summary>
	/// One full screen of the UI (start screen, map, game). UIScreenManager shows one at a time.
	/// </summary>
	public class UIScreen : MonoBehaviour
	{
	}
}
