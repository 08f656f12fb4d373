using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a flip-book by swapping the mesh UVs to one texture tile per frame. Every frame's UV set
/// is precomputed in Awake.
/// </summary>
public class AnimatedReticule : MonoBehaviour
{
    // Divide your texture into how many tiles in X dimension?
    public int uvAnimationTileX = 24;
    // Divide your texture into how many tiles in Y dimension?
    public int uvAnimationTileY = 1;
    // How many frames per second should the material be animated
    public float framesPerSecond = 10f;

    public bool finished = false;
    int frame_index;

    public bool frame_mode = false;
    public bool loop = false;

    public GameObject enemyTarget;
    public Camera mainCam;
    public List<Vector2[]> frames;
    Mesh mesh;
    public bool lockRotationToInitialDirection = false;
    private Transform ourTransform;

    private void Awake()
    {
        if(enemyTarget == null)
        { 
            // With no explicit target the parent is used, so the object must have a parent.
            enemyTarget = transform.parent.gameObject;
        }
        mesh = GetComponent<MeshFilter>().mesh;
        Vector2[] originalUVs = mesh.uv;
        frames = new List<Vector2[]>(uvAnimationTileX * uvAnimationTileY);

        // Build the UV's for the animation (tile index 0 is top left of texture)
        // Assumes all tiles are the same size e.g. 16x16 pixels

        Vector2 tileSize = new Vector2(1f/uvAnimationTileX, 1f/uvAnimationTileY);
        // Scales each UV into one tile, so a mesh with UVs spanning 0..1 covers exactly one tile.
        Vector2[] newOriginalUVs = new Vector2[originalUVs.Length];
        
        for (int i = 0; i < newOriginalUVs.Length; i++)
        {
            Vector2 uv = originalUVs[i];
            uv.x *= tileSize.x;
            uv.y *= tileSize.y;
            newOriginalUVs[i] = uv;
        }
        Vector2 slider = Vector2.zero;
        for (int y = 0; y < uvAnimationTileY; y++)
        {
            for (int x = 0; x < uvAnimationTileX; x++)
            {
                // Rows count down from the top. With 24x1 tiles, frame 3 is offset (0.125, 0).
                // With two rows, row 0 sits at y 0.5 and row 1 at y 0.
                slider.Set(x * tileSize.x, 1f - tileSize.y - y * tileSize.y);
                Vector2[] animationUVs = new Vector2[originalUVs.Length];
                
                for (int i = 0; i < animationUVs.Length; i++)
                {
                    animationUVs[i] = newOriginalUVs[i] + slider;
                }
                frames.Add(animationUVs);
            }
        }
        Reset();
    }

    Quaternion initialRotation = Quaternion.identity;
    public void Start()
    {
        ourTransform = transform;
        initialRotation = ourTransform.rotation;
    }

    public void Reset()
    {
        if (mesh == null || frames == null)
            return;
        mesh.uv = frames[0];
        finished = false;
        frame_index = 0;
    }

    void Update()
    {
        if(lockRotationToInitialDirection)
        {
            ourTransform.rotation = initialRotation;
        }
        // Calculate index
        if (finished)
            return;
        // Frames follow global time. At 10 fps with 24 frames, a Time.time of 3.5 s gives 35 % 24
        // = frame 11.
        int index = (int)(Time.time * framesPerSecond);
        if (!frame_mode) {
            // repeat when exhausting all frames
            index = index % (uvAnimationTileX * uvAnimationTileY);
        } else {
            // frame_mode ignores time and advances exactly one frame per Update.
            index = frame_index;
            frame_index += 1;
        }

        mesh.uv = frames[index];
        // Hitting the last frame stops playback unless loop is set. frame_index goes back to 0 for
        // the next run.
        if (index == frames.Count - 1)
        {
            if (!loop)
            {
                finished = true;
            }
            frame_index = 0;
        }
    }
}
