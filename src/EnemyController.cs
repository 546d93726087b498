/*
 * Base of EnemyRaidBossController; its HitType has a single value, Normal.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
	public enum HitType
	{
		Normal
	}
}
