using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This class deals with all scene loading activities. Preferably used for LOADING_SCRREN.
/// </summary>
public class LoadingManager
{
    /// <summary>
    /// m_currentScene is what the next LoadLevel loads. eScene.MAX in either field means no scene.
    /// </summary>
    private eScene m_currentScene;
    private eScene m_nextScene;

    private eSceneLoadStyle m_loadStyle;



    /// <summary>
    /// This the constructor of LoadingManager class. Sets current and next scene to MAX.
    /// </summary>

    public LoadingManager()
    {
        m_currentScene = eScene.MAX;
        m_nextScene = eScene.MAX;
    }

    ~LoadingManager()
    {
    }

    /// <summary>
    /// Holds the final scene while the loading scene is up. It is MAX after LoadNextScene has run
    /// or after LoadScene(eScene, eSceneLoadStyle).
    /// </summary>
    public eScene NextSceneToLoad
    {
        get { return m_nextScene; }
    }

    /// <summary>
    /// This function is used to load loading screen or a separate scene and subsequently call HomeScene/particular scene. Normally used from particular scenes and 
    /// mini-game scenes. Please look at documentation for understanding.
    /// </summary>
    /// <param name="a_nextScene">Next scene to be loaded after a special scene is loaded.</param>
    /// <param name="a_loadStyle">Style by which a_nextScene is loaded. Directly, additively or asynchronously?</param>
    /// <param name="a_loadingScene">Scene to be loaded, before loading next scene</param>

    public void LoadSceneWithLoading(eScene a_nextScene, eSceneLoadStyle a_loadStyle, eScene a_loadingScene = eScene.LOADING_SCENE)
    {
        // The loading scene itself always loads directly; a_loadStyle is only stored for the later
        // move to a_nextScene.
        m_nextScene = a_nextScene;
        m_currentScene = a_loadingScene;
        m_loadStyle = a_loadStyle;
        LoadLevel(eSceneLoadStyle.LOAD_DIRECT);
    } // LoadSceneWithLoading.

    /// <summary>
    /// Function to directly load desired scene after any scene. Sets next scene to MAX, which is half way direct to setting moving to next scene by calling LoadNextScene().
    /// </summary>
    /// <param name="a_nextScene">Scene to be loaded in the end.</param>
    /// <param name="a_loadStyle">Style by which a_nextScene is loaded. Directly, additively or asynchronously?</param>

    public void LoadScene(eScene a_nextScene, eSceneLoadStyle a_loadStyle)
    {
        m_currentScene = a_nextScene;
        // With nothing pending, a later LoadNextScene does nothing.
        m_nextScene = eScene.MAX;
        LoadLevel(a_loadStyle);
    } // LoadScene.

    /// <summary>
    /// Loads the next scene with the stored loading style.
    /// </summary>
    public void LoadScene()
    {
        // Unlike LoadNextScene, this leaves m_nextScene set, so calling it again loads the same
        // scene again. If nothing is pending, m_currentScene becomes MAX and nothing loads.
        m_currentScene = m_nextScene;
        LoadLevel(m_loadStyle);
    }

    /// <summary>
    /// This function can be used any time to load next scene when current loading time is done. Normally never used caz user is supposed to wait for animation to get again invoked.
    /// </summary>
    /// <param name="a_loadStyle">Style by which next scene is loaded. Directly, additively or asynchronously?</param>

    public void LoadNextScene(eSceneLoadStyle a_loadStyle)
    {
        // Returns without loading when no scene is pending.
        if (m_nextScene == eScene.MAX)
        {
            return;
        }

        m_currentScene = m_nextScene;
        m_nextScene = eScene.MAX;
        LoadLevel(m_loadStyle);
    } // LoadNextScene.

    /// <summary>
    /// Internal function which gets the actual scene name from sceneIdentifier. Also contains tasks to execute before calling the scene.
    /// If a valid scene is set, loads requested scene.
    /// </summary>
    /// <param name="a_loadStyle">Style by which requested scene is loaded. Directly, additively or asynchronously?</param>

    private void LoadLevel(eSceneLoadStyle a_loadStyle)
    {
        // Looks up for and calls a list of followup tasks to be executed efore loading a desired scene.
        MiscTasks();

        // MiscTasks runs even when no scene will be loaded.
        if (m_currentScene == eScene.MAX)
        {
            return;
        }

        switch (a_loadStyle)
        {
            case eSceneLoadStyle.LOAD_DIRECT:
                {
                    SceneManager.LoadScene(SceneIdentifier.GetSceneString(m_currentScene));
                    break;
                }

            case eSceneLoadStyle.LOAD_ASYNC:
                {
                    // The returned AsyncOperation is not kept, so the scene activates as soon as
                    // it finishes loading.
                    SceneManager.LoadSceneAsync(SceneIdentifier.GetSceneString(m_currentScene));
                    break;
                }

            // LOAD_ADDITIVE and LOAD_ASYNC_ADDITIVE act the same way: both load asynchronously and
            // keep the scenes already open.
            case eSceneLoadStyle.LOAD_ADDITIVE:
                {
                    SceneManager.LoadSceneAsync(SceneIdentifier.GetSceneString(m_currentScene), LoadSceneMode.Additive);
                    break;
                }

            case eSceneLoadStyle.LOAD_ASYNC_ADDITIVE:
                {
                    SceneManager.LoadSceneAsync(SceneIdentifier.GetSceneString(m_currentScene), LoadSceneMode.Additive);
                    break;
                }

            // Any other style loads directly and replaces the open scenes.
            default:
                {
                    SceneManager.LoadScene(SceneIdentifier.GetSceneString(m_currentScene));
                    break;
                }
        }
    } // LoadLevel

    /// <summary>
    /// This function calls a list of followup tasks which are supposed to take place before a scene is loaded.
    /// </summary>
    private void MiscTasks()
    {

    }
} // LoadingManager.
