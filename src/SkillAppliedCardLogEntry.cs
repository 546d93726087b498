/*
 * Logs a skill applied to a card. The card index follows the base fields, and no roll field is
 * included.
 */
using UnityEngine;

public class SkillAppliedCardLogEntry : SkillActivatedLogEntry
{
    public int userCardIndex;

    public SkillAppliedCardLogEntry(EntryType type, Who who, int damageSourceIndex, int skillId, int userCardIndex) : base(type, who, damageSourceIndex, skillId)
    {
        this.userCardIndex = userCardIndex;
    }

    public override string PackForServer()
    {
        return string.Format("{0},{1}", base.PackForServer(), userCardIndex);
    }
}
