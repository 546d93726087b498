/// <summary>
/// Treats a goal as a yes/no test on an achieved integer. ParseFormula returns null for every
/// formula. EvalCriteria turns a comparison kind into a function of target and achieved.
/// </summary>
public class Goal 
{
	public delegate bool TestGoal(int achieved);
	protected TestGoal goalTestFunc;

	public TestGoal ParseFormula(string formula)
	{
		return null;
	}

	public class EvalCriteria
	{
		public enum Criteria
		{
			LessThan,
			LessThanEquals,
			Equals,
			GreaterThan,
			GreaterThanEquals,
		}

		public delegate bool EvalValue(int target, int achieved);
		
		public EvalValue MakeEvalFunc(Criteria criteria)
		{
			// Each lambda takes target as x and achieved as y. For example, LessThan with target 5
			// and achieved 3 checks 5 > 3, which is true.
			switch(criteria)
			{
		case Criteria.LessThan:
			return (x,y) =>
				{
				return x > y;
			};
		case Criteria.LessThanEquals:
			return (x,y) =>
				{
				return x >= y;
			};
		case Criteria.Equals:
			return (x,y) =>
				{
				return x == y;
			};
		case Criteria.GreaterThan:
			return (x,y) =>
				{
				return x < y;
			};
		case Criteria.GreaterThanEquals:
			return (x,y) =>
				{
				return x <= y;
			};

			}
			// Reached only for a value outside the five named members, such as an integer cast to
			// Criteria.
			return null;
		}
	}

}
