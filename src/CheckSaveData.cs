/*
 * At scene start, enables the load-game button only when GameManager reports a save with a living
 * character, and disables it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckSaveData : MonoBehaviour
{
    [SerializeField] Button loadGameButton;
    void Start()
    {
        var gameManager = FindObjectOfType<GameManager>();
        if(gameManager.CheckSaveData())
        {
            loadGameButton.interactable = true;
        }
        else
        {
            loadGameButton.interactable = false;
        }
    }
}
