/*
 * Logs a skill applied to an enemy. The enemy index and the integer affinity follow the source and
 * skill fields.
 */
using UnityEngine;

public class SkillAppliedEnemyLogEntry : SkillActivatedLogEntry
{
    public int enemyIndex;
    public Affinity enemyAffinity;

    public SkillAppliedEnemyLogEntry(EntryType type, Who who, int damageSourceIndex, int skillId, int enemyIndex, Affinity enemyAffinity) : base(type, who, damageSourceIndex, skillId)
    {
        this.enemyIndex = enemyIndex;
        this.enemyAffinity = enemyAffinity;
    }

    public override string PackForServer()
    {
        return string.Format("{0},{1},{2}", base.PackForServer(), enemyIndex, (int)enemyAffinity);
    }
}
