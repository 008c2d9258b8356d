/// <summary>
/// The scene name of each eScene, as the build lists them.
/// </summary>
public static class SceneIdentifier
{
    public static string GetSceneString(eScene scene)
    {
        switch (scene)
        {
            // The splash entry is whatever AsyncGameManager.reloadScene holds at the moment of the
            // call, not a fixed name.
            case eScene.SPLASH_SCENE: return AsyncGameManager.reloadScene;
            case eScene.LOADING_SCENE: return "Loading";
            case eScene.MAIN_MENU_SCENE: return "MainMenu";
            case eScene.FIGHT_SCENE: return "Fight";
            case eScene.IN_GAME_UI_SCENE: return "InGameUI";
            // MAX yields an empty name.
            case eScene.MAX: return string.Empty;
        }
        // An arena's number is its offset from ARENA_1 plus one, so ARENA_1 gives "Arena_1".
        if (scene >= eScene.ARENA_1 && scene <= eScene.ARENA_9)
            return "Arena_" + (scene - eScene.ARENA_1 + 1);
        // Any value not handled above falls back to its enum name.
        return scene.ToString();
    }
}
