/*
 * Animates a UI Image by cycling sprites from frames1 at framesPerSecond, deriving the frame from
 * elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Navigator : MonoBehaviour
{
    public Image holder;
    public Sprite[] frames1;
    public float framesPerSecond;
    public float currentTime;

    int currentIndex;

    private void Start()
    {
        currentIndex = 1;
    }

    void Update()
    {
        currentTime += Time.deltaTime;
        PlayGif();
    }

    private void PlayGif()
    {
        // At 10 fps with 4 frames, 0.35 s gives 3.5 mod 4, truncated to frame 3.
        int index = (int)((currentTime * framesPerSecond) % frames1.Length);
        holder.sprite = frames1[index];
    }
}
