/*
 * Plays a sprite-sheet animation by setting the renderer's main texture offset and scale each
 * frame from the accumulated time.
 */
using UnityEngine;

public class AnimatedTextureUV : MonoBehaviour
{
    public float time;
    public int uvAnimationTileX = 24; //Number of columns of the sprite sheet
    public int uvAnimationTileY = 1; //Number of rows of the sprite sheet
    public int framesPerSecond = 10;
    private int cachedFPS;

    public bool playOnStart = true;

    public void Awake()
    {
        cachedFPS = framesPerSecond;

        if (!playOnStart)
            Pause();
    }

    /// <summary>
    /// Stores the rate and sets it to zero. While paused, the frame index evaluates to 0, which
    /// shows the first tile.
    /// </summary>
    public void Pause()
    {
        if (framesPerSecond > 0)
        {
            cachedFPS = framesPerSecond;
            framesPerSecond = 0;
        }
    }

    public void Resume()
    {
        // If the cached rate is zero, the current rate is left unchanged.
        if (cachedFPS != 0)
        {
            framesPerSecond = cachedFPS;
        }
    }

    public void Update()
    {
        time += Time.deltaTime;

        int index = Mathf.FloorToInt(time * framesPerSecond);
        index = index % (uvAnimationTileX * uvAnimationTileY);

        Vector2 tileSize = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
        float u = index % uvAnimationTileX;
        float v = index / uvAnimationTileX;

        // Rows are counted from the top of the texture. For example, with a 24x1 sheet at 10 fps
        // and time 2.55: index 25 % 24 = 1, so the offset is (1/24, 0) and the scale is (1/24, 1).
        Vector2 offset = new Vector2(u * tileSize.x, 1.0f - tileSize.y - v * tileSize.y);

        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", tileSize);
    }
}
