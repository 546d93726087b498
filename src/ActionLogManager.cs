/*
 * Collects log entries in order and packs them all into one bracketed string for the server.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionLogManager : MiniGameBaseManager<ActionLogManager>
{
    List<ActionLogEntry> list;

    void Start()
    {
        list = new List<ActionLogEntry>();
    }

    public void Add(ActionLogEntry entry)
    {
        list.Add(entry);
    }

    /// <summary>
    /// Each entry is wrapped in brackets and so is the whole list. Two entries give
    /// "[[1,1,...],[3,1,...]]", and an empty list gives "[]".
    /// </summary>
    public string PackForServer()
    {
        return "[" + string.Join(",", list.ConvertAll<string>(input => "[" + input.PackForServer() + "]").ToArray()) + "]";
    }

    public long Count
    {
        get { return list.Count; }
    }

    public void Clear()
    {
        list.Clear();
    }

    public override void Reset()
    {
        base.Reset();
        list.Clear();
    }
}
