/*
 * A singleton that survives scene loads and keeps the highest value passed to AddScore. A
 * duplicate created when its scene loads again destroys itself first.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager instance;
    public float score;

    void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        } else {
            instance = this;
            DontDestroyOnLoad(gameObject);            
        }
        // Only the first instance reaches this reset, so reloading the menu keeps the best score.
        score = 0;
    }

    public void AddScore(float s) {
        if(s > score) {
            score = s;
        }
    }
}
