// answer of a Condition_* method: whether the object that asked is shown
public class ShowWhenScriptConditionResult
{
	/// <summary>
	/// Stays false unless the method sets it.
	/// </summary>
	public bool ret;
}
