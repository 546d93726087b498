/*
 * Logs a skill event by damage source and skill id, with an optional dice roll.
 */
using UnityEngine;

public class SkillActivatedLogEntry : ActionLogEntry
{
    public int damageSourceIndex;
    public int skillId;
    /// <summary>
    /// A value of -1 means no roll. The four-argument constructor leaves it at -1.
    /// </summary>
    public int rollDice = -1;

    public SkillActivatedLogEntry(EntryType type, Who who, int damageSourceIndex, int skillId, int rollDice) : base(type, who)
    {
        this.damageSourceIndex = damageSourceIndex;
        this.skillId = skillId;
        this.rollDice = rollDice;
    }

    public SkillActivatedLogEntry(EntryType type, Who who, int damageSourceIndex, int skillId) : base(type, who)
    {
        this.damageSourceIndex = damageSourceIndex;
        this.skillId = skillId;
    }

    public override string PackForServer()
    {
        // A roll is included only when it is not -1, so a roll of 0 still adds a fifth field.
        // Otherwise the string has four fields.
        if (rollDice != -1)
            return string.Format("{0},{1},{2},{3}", base.PackForServer(), damageSourceIndex, skillId, rollDice);
        return string.Format("{0},{1},{2}", base.PackForServer(), damageSourceIndex, skillId);
    }
}
