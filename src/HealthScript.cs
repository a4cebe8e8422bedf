/*
 * Plain data: a health value and its maximum, each 100 by default.
 */
using UnityEngine;

public class HealthScript : MonoBehaviour
{
	public float m_Health = 100f;
	public float m_HealthMax = 100f;
}
