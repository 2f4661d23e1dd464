using UnityEngine;

/// <summary>
/// Snapshot of a "player" object of a server reply; Player applies it, money2 only when it was sent.
/// </summary>
public class PlayerState
{
	public float money1;
	public float money2;
	public bool hasMoney2;
	public int level;
	public float experience_current;
	public float experience_prev;
	public float experience_next;

	public PlayerState(JSON json)
	{
		money1 = json.ToFloat("money1");
		hasMoney2 = json.fields.ContainsKey("money2");
		money2 = json.ToFloat("money2");
		level = json.ToInt("level");
		experience_current = json.ToFloat("experience_current");
		experience_prev = json.ToFloat("experience_prev");
		experience_next = json.ToFloat("experience_next");
	}
}
