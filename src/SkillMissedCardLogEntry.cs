/*
 * Packs like SkillAppliedCardLogEntry and is told apart only by the entry kind passed in.
 */
using UnityEngine;

public class SkillMissedCardLogEntry : SkillAppliedCardLogEntry
{
    public SkillMissedCardLogEntry(EntryType type, Who who, int damageSourceIndex, int skillId, int userCardIndex) : base(type, who, damageSourceIndex, skillId, userCardIndex)
    {
    }
}
