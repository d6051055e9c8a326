/*
 * Each frame writes the GameController's earnedMoney into this object's Text, prefixed with "$ ".
 * The controller is looked up by the object name "GameController" in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayMoney : MonoBehaviour
{
    public GameController gameController;
    public Text text;

    // Start is called before the first frame update
    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        text = this.gameObject.GetComponent<Text>();
    }

    void Update() {
        text.text = "$ " + gameController.earnedMoney;
    }
}
