/*
 * Scrolls the credits toward the parent panel's position, then returns to the main menu after
 * timeToClose seconds; Escape returns at once. The cursor stays hidden while the credits run and
 * is shown again before leaving.
 */
using System.Collections;
using UnityEngine;

public class Credits : MonoBehaviour
{   
    [SerializeField] float speed = 1;
    [SerializeField] float timeToClose = 1.5f;
    private GameManager gameManager;
    private GameObject creditsPanel;
    private Vector3 initialPosition;
    private bool closing;
    void Start()
    {
        Cursor.visible = false;
        gameManager = FindObjectOfType<GameManager>();
        creditsPanel = transform.parent.gameObject;
        initialPosition = transform.position;
        
    }


    void Update()
    {
        //Until reach Y of creditos panel, do transform.position to the Y of panelend
        if(transform.position.y < creditsPanel.transform.position.y)
        {
            // MoveTowards moves at most speed units each frame and is not scaled by deltaTime, so
            // the scroll rate follows the frame rate.
            transform.position = Vector3.MoveTowards(transform.position, creditsPanel.transform.position, speed);
        }
        else if (!closing)
        {
            // Starts the close once, on arrival.
            closing = true;
            StartCoroutine(CloseCreditsCo(timeToClose));
        }


        //Close Credits
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Cursor.visible = true;
            gameManager.LoadScene("MainMenu");
        }

    }
     //Close Credits     
    IEnumerator CloseCreditsCo(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Cursor.visible = true;
        gameManager.LoadScene("MainMenu");
    }

}
