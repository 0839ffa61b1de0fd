/// <summary>
/// Serializable upgrade entry: a string id, a level, and blocked and selected flags that both
/// default to false.
/// </summary>
[System.Serializable]
public class SavedUpgrade
{
	public string id;
	public int lvl;
	public bool blocked;
	public bool selected;

	public SavedUpgrade(string id, int lvl, bool blocked = false, bool selected = false)
	{
		this.id = id;
		this.lvl = lvl;
		this.blocked = blocked;
		this.selected = selected;
	}
}
