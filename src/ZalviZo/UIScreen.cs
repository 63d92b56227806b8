/*
 * Empty component that marks a GameObject as a screen for UIScreenManager.
 */
using UnityEngine;

namespace ZalviZo
{
	public class UIScreen : MonoBehaviour
	{
	}
}
