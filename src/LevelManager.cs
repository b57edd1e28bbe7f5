/*
 * Swaps the ambient music, plays the lock sound on a separate effects source, and loads build
 * index 1 or quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public AudioClip charMusic;
    public AudioClip lockClip;
    public AudioSource audioAmbient;
    public AudioSource audioEffects; 

    public void ChangeSong()
    {
        audioAmbient.clip = charMusic;
        audioAmbient.Play();
    }

    public void LockClip()
    {
        audioEffects.clip = lockClip;
        audioEffects.Play();
    }

    public void LoadGame()
    {
        SceneManager.LoadScene(1);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
