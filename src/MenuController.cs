/*
 * Button handlers for the menu. They load the Main scene or quit, forward the mute and music calls
 * to the persistent AudioManager found by object name, and choose between the ZQSD and WASD key
 * layouts through Variables.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public void Play() {
        SceneManager.LoadScene("Main");
    }

    public void Quit() {
        Application.Quit();
    }

    public void Mute() {
        GameObject.Find("AudioManager").GetComponent<AudioManager>().Mute();
    }
    public void Unmute() {
        GameObject.Find("AudioManager").GetComponent<AudioManager>().Unmute();
    }

    public void MusicOff() {
        GameObject.Find("AudioManager").GetComponent<AudioManager>().MusicOff();
    }
    public void MusicOn() {
        GameObject.Find("AudioManager").GetComponent<AudioManager>().MusicOn();
    }

    public void ZQSD(){
        Variables.SetZQSD();
    }

    public void WASD(){
        Variables.SetWASD();
    }

}
