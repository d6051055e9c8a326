/*
 * Shows a sprite sequence once, advancing one sprite each time a per-Update counter passes
 * frameRate, then holding the last sprite.
 */
using UnityEngine;

public class Spill : MonoBehaviour
{
    public SpriteRenderer myRenderer;
    public Sprite[] sprites;
    public int frameRate;

    public int frameCount;
    public int frameCounter;
    
    void Start() {
        Variables.SetIfNull(ref frameRate, 12);
    }

    void Update() {
        // With frameRate 12 the sprite changes on every 13th Update call, because the counter must
        // exceed frameRate and is then reset to 0.
        if (++frameCounter <= frameRate) 
            return;
        if(++frameCount < sprites.Length) {
            myRenderer.sprite = sprites[frameCount];
        }
        frameCounter = 0;
    }
}
