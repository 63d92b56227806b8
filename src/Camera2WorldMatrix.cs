/*
 * Before each cull, pushes the attached camera's camera-to-world matrix to shaders as a global
 * matrix.
 */
using UnityEngine;
 
public class Camera2WorldMatrix : MonoBehaviour
{
    private void OnPreCull()
    {
        Shader.SetGlobalMatrix("_Camera2World", GetComponent<Camera>().cameraToWorldMatrix);
    }
}
