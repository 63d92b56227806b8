/// <summary>
/// The same singleton base for the files that use it without <c>using ZalviZo</c>.
/// </summary>
public class Singleton<T> : ZalviZo.Singleton<T> where T : UnityEngine.MonoBehaviour
{
}
