using UnityEngine;

/// <summary>
/// Counts what a side-quest level adds to the side quest, and adds it to the stored totals when the
/// level ends.
/// </summary>
public class SideQuestManager
{
    private const string ENEMY_DIE_KEY = "SideQuestEnemyDie";
    private const string SPECIAL_COLLECTED_KEY = "SideQuestSpecialCollected";

    static SideQuestManager _instance;
    public static SideQuestManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new SideQuestManager();
            return _instance;
        }
    }

    public int progressEnemyDie;
    public int progressSpecialCollected;

    /// <summary>
    /// The level's counts are cleared once stored, so they are never added twice.
    /// </summary>
    public void UpdateProgress()
    {
        PlayerPrefs.SetInt(ENEMY_DIE_KEY, PlayerPrefs.GetInt(ENEMY_DIE_KEY) + progressEnemyDie);
        PlayerPrefs.SetInt(SPECIAL_COLLECTED_KEY, PlayerPrefs.GetInt(SPECIAL_COLLECTED_KEY) + progressSpecialCollected);
        PlayerPrefs.Save();
        progressEnemyDie = 0;
        progressSpecialCollected = 0;
    }
}
