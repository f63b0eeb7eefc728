/// <summary>
/// Holds an achievement's identifier, fixed at construction, and an obtained flag that callers can
/// change later.
/// </summary>
public class AchievementInfo
{
	private string id;
	private bool obtained;
	
	public AchievementInfo (string id, bool obtained)
	{
		this.id = id;
		this.obtained = obtained;
	}
	
	public string Id
	{
		get { return this.id; }
	}
	
	public bool Obtained
	{
		get { return this.obtained; }
		set { this.obtained = value; }
	}
}
