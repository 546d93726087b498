/*
 * Log entries that a mission sends to the server. Each entry keeps an entry kind and an actor, and
 * packs them as comma-separated integers that subclasses extend.
 */
using UnityEngine;

public class ActionLogEntry
{
    public enum EntryType
    {
        Invalid = 0,
        OrbDamage,
        SkillActivated,
        SkillCompleted,
        SkillAppliedEnemy,
        SkillAppliedCard,
        SkillMissedEnemy,
        SkillMissedCard,
        SkillDamageEnemy,
        SkillMissActivation,
        SyncDice
    }

    public enum Who
    {
        Invalid = 0,
        Player,
        Wanderer,
        Ally,
        Server
    }

    public EntryType type;
    public Who who;

    public ActionLogEntry(EntryType type, Who who)
    {
        this.type = type;
        this.who = who;
    }

    /// <summary>
    /// Enum values are written as integers. For example, OrbDamage by Player packs as "1,1".
    /// </summary>
    public virtual string PackForServer()
    {
        return string.Format("{0},{1}", (int)type, (int)who);
    }
}
