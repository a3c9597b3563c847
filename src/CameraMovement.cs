/*
 * Moves this camera to follow the first Character found.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{

    Character character;
    [SerializeField] Vector3 cameraOffset = Vector3.zero;

    void Awake()
    {
        character = FindObjectOfType<Character>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Runs after every Update, so it reads the character's final position for this frame.
        transform.position = new Vector3(character.transform.position.x + cameraOffset.x, transform.position.y, character.transform.position.z + cameraOffset.z);
    }
}
