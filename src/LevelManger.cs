using UnityEngine;

/// <summary>
/// Keeps the level progress: the best stars of each level ("Level" + number + "Stars") and the
/// highest level unlocked ("UnlockedLevels"), for the level in "CurrentLevel".
/// </summary>
public class LevelManger : MonoBehaviour {
	public static LevelManger ins;

	void Awake()
	{
		ins = this;
	}

	public void LevelCompleted(int stars)
	{
		int level = PlayerPrefs.GetInt ("CurrentLevel");
		if (stars > PlayerPrefs.GetInt ("Level" + level + "Stars")) 
		{
			PlayerPrefs.SetInt ("Level" + level + "Stars", stars);
		}
		if (PlayerPrefs.GetInt ("UnlockedLevels") < level + 1) 
		{
			PlayerPrefs.SetInt ("UnlockedLevels", level + 1);
		}
	}
}
