/*
 * Logs a hit on an enemy. It appends the damage source, enemy index, enemy affinity and hit type,
 * as integers, after the base fields.
 */
using UnityEngine;

public class OrbDamageLogEntry : ActionLogEntry
{
    public int damageSourceIndex;
    public int enemyIndex;
    public Affinity enemyAffinity;
    public EnemyController.HitType hitType = EnemyController.HitType.Normal;

    public OrbDamageLogEntry(EntryType type, Who who, int damageSourceIndex, int enemyIndex, Affinity enemyAffinity, EnemyController.HitType hitType)
        : base(type, who)
    {
        this.damageSourceIndex = damageSourceIndex;
        this.enemyIndex = enemyIndex;
        this.enemyAffinity = enemyAffinity;
        this.hitType = hitType;
    }

    public override string PackForServer()
    {
        // The output always has seven fields, for example "1,1,source,enemy,affinity,hit".
        return string.Format("{0},{1},{2},{3},{4}", base.PackForServer(), damageSourceIndex, enemyIndex, (int)enemyAffinity, (int)hitType);
    }
}
