/*
 * Angle offsets in degrees for multi-target aiming; row count - 2 is the one read for count
 * targets, indexed by target number.
 */
using UnityEngine;

public static class SpreadAngle
{
    public static float[][] spreadAngle = new float[][] {
        new float[] {-30f,30f},
        new float[] {0f,-30f,30f},
        new float[] {22.5f,-22.5f,45f,-45f},
        new float[] {0f,-30f,30f,-60f,60f},
        new float[] {0f,-60f,60f,-120f,120f,180f},
        new float[] {},
        new float[] {0f,-45f,45f,-90f,90f,-135f,135f,180f},
    };
}
