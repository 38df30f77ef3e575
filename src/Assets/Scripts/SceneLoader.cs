/*
 * Pressing Escape saves the current GameStatus and then quits the application.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SaveSystem.SaveData(FindObjectOfType<GameStatus>());

            Application.Quit();
        }
    }
}
