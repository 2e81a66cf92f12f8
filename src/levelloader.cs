/*
 * Loads the saved level's build index at Awake, defaulting to 1 when none is saved.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class levelloader : MonoBehaviour
{
    int levelNo;
    private void Awake()
    {
        levelNo = PlayerPrefs.GetInt("Levels", 1);
        SceneManager.LoadScene(levelNo);
    }
}
