/*
 * Tuning constants the game reads: the palette the ball's colours come from, how many rings a
 * level has and how far apart they are, the ball's speed, and how long hit bursts and point labels
 * last.
 */
using UnityEngine;

public static class Parameters {
    /// <summary>
    /// Each colour's weight in a still ring.
    /// </summary>
    public const float COLOR_WEIGHT = 1f;
    public static readonly Color[] COLORS = {
        new Color(1f, 0.2f, 0.3f),
        new Color(0.2f, 0.8f, 0.3f),
        new Color(0.2f, 0.5f, 1f),
        new Color(1f, 0.8f, 0.1f)
    };

    public const int WALL_COUNT = 12;
    public const float WALL_DISTANCE = 4f;
    public const float BALL_SPEED = 8f;

    public const float HIT_TIME = 0.5f;
    public const float POINTS_TIME = 0.8f;
}
