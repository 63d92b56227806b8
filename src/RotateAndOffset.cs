/*
 * Spins a transform about Z at one radian per second while moving it around a circle of radius
 * m_offsetLength.
 */
using UnityEngine;

public class RotateAndOffset : MonoBehaviour 
{
	[SerializeField]
	private Transform 	m_toRotate;

	[SerializeField]
	private float 		m_offsetLength;

	float m_inc;

	void Update () 
	{
		m_inc += Time.deltaTime;
		m_toRotate.rotation = Quaternion.AngleAxis( m_inc * 180 / 3.14159f, Vector3.forward );
		m_toRotate.localPosition = new Vector3( -Mathf.Sin(m_inc), Mathf.Cos(m_inc), 0) * m_offsetLength;
	}
}
