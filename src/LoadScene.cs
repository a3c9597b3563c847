/*
 * Loading screen that loads the Level scene asynchronously with activation held back and eases a
 * fill bar toward the load progress. Once the bar is near full, it shows a prompt and any key
 * activates the scene. It also registers GameManager.LevelSceneLoaded to run when the scene
 * finishes loading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScene : MonoBehaviour
{   
    [SerializeField] GameManager gameManager;
    [SerializeField] float waitingTime = 0.5f;
    [SerializeField] Image fillBar;
    [SerializeField] Text anyKeyText;
    [SerializeField] string loadedText = "Press any key to continue";

    AsyncOperation asyncOperation;
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        gameManager.SetCursorVisibility(false);
        StartCoroutine(AsyncLoadScene());
        SceneManager.sceneLoaded += gameManager.LevelSceneLoaded;
    }

    //Loading
    IEnumerator AsyncLoadScene()
    {
        asyncOperation = SceneManager.LoadSceneAsync("Level");
        // With activation disabled, progress stops at 0.9 and isDone stays false until activation
        // is allowed.
        asyncOperation.allowSceneActivation = false;
        while(!asyncOperation.isDone)
        {
            // Dividing by 0.9 maps that ceiling to 1. Each frame the Lerp closes waitingTime times
            // deltaTime of the gap, for example 0.5 × 0.016 = 0.008.
            fillBar.fillAmount = Mathf.Lerp(fillBar.fillAmount, asyncOperation.progress / 0.9f, waitingTime * Time.deltaTime);
            // Anything within 0.1 of 1 counts as full, so the prompt appears once the bar passes
            // 0.9.
            if(Approximately(fillBar.fillAmount, 1, 0.1f))
            {
                anyKeyText.text = loadedText;
                if(Input.anyKey)
                {
                    asyncOperation.allowSceneActivation = true;
                }
            }

            yield return null;
        }
    }

    bool Approximately(float a, float b, float approx)
    {
        if(a >= b - approx && a <= b + approx)
            return true;
        return false;
    }
}
