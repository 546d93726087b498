/*
 * CreateGoal throws for every GoalType, so it never returns a Goal.
 */
using System;

public class GoalFactory 
{
	public enum GoalType
	{
		CriticalHit,
		TimeTrial,
		HitPoints
	}

	public static Goal CreateGoal(GoalType goalType)
	{
		throw new Exception("Requested goal doesn't exist");
	}
}
