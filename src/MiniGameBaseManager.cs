/*
 * Gives mini-game managers references to five scene managers, found once in Awake. The generic
 * subclass only adds an empty virtual Reset for derived types to override.
 */
using UnityEngine;

public class MiniGameBaseManager : MonoBehaviour {
	protected InitiativeManager initiativeManager;
	protected EnemyManager enemyManager;
	protected MissionManager missionManager;
	protected PlayerManager playerManager;
	protected VisitorManager visitorManager;

	/// <summary>
	/// FindObjectOfType returns null when the scene has no object of that type. Subclasses
	/// overriding Awake must call base.Awake to fill these fields.
	/// </summary>
	protected virtual void Awake () {
		this.initiativeManager = (InitiativeManager)FindObjectOfType (typeof(InitiativeManager));
		this.enemyManager = (EnemyManager)FindObjectOfType (typeof(EnemyManager));
		this.missionManager = (MissionManager)FindObjectOfType (typeof(MissionManager));
		this.playerManager = (PlayerManager)FindObjectOfType (typeof(PlayerManager));
		this.visitorManager = (VisitorManager)FindObjectOfType (typeof(VisitorManager));
	}
}

public class MiniGameBaseManager<T> : MiniGameBaseManager {
	public virtual void Reset () { }
}
