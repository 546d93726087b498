/*
 * Logs a failed skill activation. It forwards the roll to the base constructor, so the packed
 * string includes it.
 */
using UnityEngine;

public class SkillMissActivateLogEntry : SkillActivatedLogEntry
{
    public int rollDice;

    public SkillMissActivateLogEntry(EntryType type, Who who, int damageSourceIndex, int skillId, int rollDice) : base(type, who, damageSourceIndex, skillId, rollDice)
    {
    }
}
