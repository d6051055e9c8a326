using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverController : MonoBehaviour
{
    /// <summary>
    /// ScoreManager and AudioManager persist across this scene load.
    /// </summary>
    public void BackToMenu() {
        SceneManager.LoadScene("Menu");
    }
}
