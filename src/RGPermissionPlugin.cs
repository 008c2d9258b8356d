/*
 * Sets up permission requests each time the app resumes and opens the next scene once all are
 * granted.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalreLia;
using ZalreLia.Utilities;

public class RGPermissionPlugin : MonoBehaviour
{
    void OnApplicationPause(bool isPaused)
    {
        if (!isPaused)
        {
            Debug.Log("RGPermissionPlugin Start Before");
            // The callback is set before the request so a grant is not missed.
            AndroidPermissionUtil.onAllRequiredPermissionGrantedCallback = StartGame;
            ZalreLiaManager.InitializeUtilClasses();
            AndroidPermissionUtil.AskAndroidPermissionsOnStart();
            Debug.Log("RGPermissionPlugin Start After");
        }
    }

    void StartGame(bool result = true)
    {
        Debug.Log("RGPermissionPlugin StartGame");
        Debug.Log("RGPermissionPlugin Awake Before");
        Debug.Log("RGPermissionPlugin Awake After");
        // Opens the scene at build index 1.
        SceneManager.LoadScene(1);
    }
}
