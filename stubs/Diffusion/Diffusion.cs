// Stand-in for the Diffusion native-share plug-in's component: the type only (src/ keeps a
// reference to its prefab and calls nothing); written for this project, not the plug-in's code.
using UnityEngine;

public class Diffusion : MonoBehaviour
{
}
