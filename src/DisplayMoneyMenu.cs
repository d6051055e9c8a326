/*
 * Each frame shows ScoreManager.score in this object's Text, prefixed with "$ ". The ScoreManager
 * is found by its object name in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayMoneyMenu : MonoBehaviour
{
    public ScoreManager scoreManager;
    public Text text;

    // Start is called before the first frame update
    void Start()
    {
        scoreManager = GameObject.Find("ScoreManager").GetComponent<ScoreManager>();
        text = this.gameObject.GetComponent<Text>();
    }

    void Update() {
        text.text = "$ " + scoreManager.score;
    }
}
