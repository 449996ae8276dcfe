using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Load the next level when the loading scene starts
/// </summary>
public class LoadingSceneBehaviour : MonoBehaviour 
{
    void Start () 
    {
        // When Destroy is false the loading object survives the scene change, so CloseMe can hide
        // it later.
        if (!LoadManager.Destroy)
        {
            DontDestroyOnLoad(this);
        }
        LoadManager.LoadNextLevel();
    }

    public void CloseMe()
    {
        // Hides and removes the kept object, then resets the flag so later loads drop it normally.
        if (!LoadManager.Destroy)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            LoadManager.Destroy = true;
        }
    }
}
