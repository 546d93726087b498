/*
 * Logs a dice value at a position, packed after the base fields.
 */
using System.Globalization;
using UnityEngine;

public class SyncDice : ActionLogEntry
{
    public int dicePos;
    public float diceValue;

    public SyncDice(EntryType type, Who who, float diceValue, int dicePos) : base(type, who)
    {
        this.dicePos = dicePos;
        this.diceValue = diceValue;
    }

    public override string PackForServer()
    {
        // The position is written before the value, opposite to the constructor's order. The
        // invariant culture keeps the decimal point a period.
        return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", base.PackForServer(), dicePos, diceValue);
    }
}
