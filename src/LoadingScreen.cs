/*
 * Loads the scene at build index 1 asynchronously on start, and each frame copies the load
 * progress (0 to 1) into the fill amount of loadingBar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public Image loadingBar;

    private void Start()
    {
        StartCoroutine(LoadAsyncOperation());    
    } 

    IEnumerator LoadAsyncOperation()
    {
        AsyncOperation gameLoad = SceneManager.LoadSceneAsync(1);

        while (gameLoad.progress < 1)
        {
            loadingBar.fillAmount = gameLoad.progress;
            yield return new WaitForEndOfFrame();
        }
    }
}
