/*
 * Packs exactly like SkillAppliedEnemyLogEntry and is told apart only by the entry kind passed in.
 */
using UnityEngine;

public class SkillDamageEnemyLogEntry : SkillAppliedEnemyLogEntry
{
    public SkillDamageEnemyLogEntry(EntryType type, Who who, int damageSourceIndex, int skillId, int enemyIndex, Affinity enemyAffinity) : base(type, who, damageSourceIndex, skillId, enemyIndex, enemyAffinity)
    {
    }
}
