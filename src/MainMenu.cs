/*
 * Sets the score to 1, marks that the menu was passed, and immediately loads scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public static bool ShowMenu;
    void Start()
    {
        ShowMenu = true;

        Ball.CurrentScore = 1;

        PlayerPrefs.SetInt("Score", Ball.CurrentScore);

        SceneManager.LoadScene(1);
    }
}
