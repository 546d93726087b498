/// <summary>
/// Subclass of Goal that adds no members of its own, so it behaves exactly like Goal.
/// </summary>
public class CriticalHit : Goal
{
}
