/*
 * Hook interfaces for the camera. Implementers can adjust a position delta or size delta, replace
 * a position or size outright, or run code before and after movement. Each hook pairs its method
 * with a settable integer order property, and every method receives the frame's deltaTime.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum AutoScaleMode
    {
        None,
        Floor,
        Ceil,
        Round
    }

    public interface IPositionDeltaChanger
    {
        Vector3 AdjustDelta(float deltaTime, Vector3 originalDelta);

        int PDCOrder { get; set; }
    }

    public interface IPositionOverrider
    {
        /// <summary>
        /// Unlike AdjustDelta, which receives the proposed movement delta, this receives a whole
        /// position and returns the one to use instead.
        /// </summary>
        Vector3 OverridePosition(float deltaTime, Vector3 originalPosition);
        int POOrder { get; set; }
    }

    public interface ISizeDeltaChanger
    {
        float AdjustSize(float deltaTime, float originalDelta);

        int SDCOrder { get; set; }
    }

    public interface ISizeOverrider
    {
        float OverrideSize(float deltaTime, float originalSize);
        int SOOrder { get; set; }
    }

    public interface IPostMover
    {
        void PostMove(float deltaTime);
        int PMOrder { get; set; }
    }

    public interface IPreMover
    {
        void PreMove(float deltaTime);
        int PrMOrder { get; set; }
    }

}
