/*
 * Each public method builds an event name and a detail string and passes both to Record, the only
 * place events are stored and logged.
 */
using System.Collections.Generic;

/// <summary>
/// Analytics: each event is logged and kept in events, in order.
/// </summary>
public static class Reporting
{
	public static List<string> events = new List<string>();

	public static void UIEvent(string evt, string detail)
	{
		Record("ui:" + evt, detail);
	}

	public static void SendAllyRequest(string nickname, bool isInvitee, bool fromWanderer, bool fromSearch, bool fromInvite)
	{
		Record("allyRequest", string.Format("{0} invitee={1} wanderer={2} search={3} invite={4}", nickname, isInvitee, fromWanderer, fromSearch, fromInvite));
	}

	private static void Record(string evt, string detail)
	{
		// Stored entries join name and detail with one space, e.g. UIEvent("tap", "shop") stores
		// "ui:tap shop".
		events.Add(evt + " " + detail);
		Log.Info("Report {0} {1}", evt, detail);
	}
}
