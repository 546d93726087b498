/*
 * Logs the end of a skill, adding the reason as an integer from 0 for Unknown to 3 for ClosedSelf.
 */
using UnityEngine;

public class SkillCompletedLogEntry : SkillActivatedLogEntry
{
    public enum Why
    {
        Unknown = 0,
        ReplacedByOther,
        ApplyDone,
        ClosedSelf
    }

    public Why why;

    public SkillCompletedLogEntry(EntryType type, Who who, int damageSourceIndex, int skillId, Why why) : base(type, who, damageSourceIndex, skillId)
    {
        this.why = why;
    }

    public override string PackForServer()
    {
        return string.Format("{0},{1}", base.PackForServer(), (int)why);
    }
}
