/// <summary>
/// A raid boss enemy; hitWeakPoint is the weak point hit last.
/// </summary>
public class EnemyRaidBossController : EnemyController
{
	public WeakPointController hitWeakPoint;
}
