using UnityEngine;

namespace ZalviZo
{
	/// <summary>
	/// Base of the game's managers. The live instance is found when it is first asked for (and again
	/// once it has been destroyed), so subclasses keep their own Awake and Start.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if( s_instance == null )
				{
					s_instance = Object.FindObjectOfType<T>();
				}
				return s_instance;
			}
		}
	}
}
