/// <summary>
/// Unity scene names.
/// </summary>
public static class SceneNames
{
    /// <summary>
    /// Values are matched as exact scene names; LevelManager passes GameOverScene to
    /// LoadSceneAsync.LoadAsync to load by name.
    /// </summary>
    public const string LoadingScene = "LoadingScene";
    public const string GameScene = "GameScene";
    public const string GameOverScene = "GameOverScene";
    public const string MapScene = "MapScene";
    public const string WardrobeScene = "WardrobeScene";
    public const string Introdution = "Introdution";
}
