using System;
using UnityEngine;

/// <summary>
/// Shows one Facebook user's profile picture on a quad.
/// </summary>
public class FacebookTextureQuadController : MonoBehaviour
{
	public void SetUp(string facebookId)
	{
		throw new NotImplementedException();
	}
}
