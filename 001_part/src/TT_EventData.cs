/*
 * Holds serializable data for a timed event: TT_Camera_Data groups camera distance, height,
 * forward offsets and damping, while TT_Event_Data collects player and enemy clips, sound
 * segments, timing arrays and two sets of camera settings.
 */
using System;
using UnityEngine;

[Serializable]
public class TT_Camera_Data
{
    public float distance;
    public float height;
    public float distance_forward;
    public float target_forward;
    public float dampening;
}

[Serializable]
public class TT_Event_Data
{
    public AnimationClip[] player_anims;
    public AnimationClip player_finisher;
    public AnimationClip[] enemy_anims;
    public AnimationClip[] enemy_finishers;
    public AudioClip[] sound_segments;
    public float[] sound_start;
    public float[] window_start;
    public TT_Camera_Data[] camera_settings;
    public TT_Camera_Data[] camera_post_slowdown;
}
