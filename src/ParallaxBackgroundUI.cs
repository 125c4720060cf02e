/*
 * Scrolls layered background images by shifting their texture's x offset. While idle, each layer
 * except the first drifts at idleSpeed times its speedRatio. MoveToScreenX tweens every layer to
 * that screen's stored offset and slides a falling-leaves particle object to a matching x. The
 * idle drift pauses during a move and resumes when the leaves tween ends. ParallaxElement holds
 * one layer's images, ratio, per-screen offsets and current offset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class ParallaxBackgroundUI : MonoBehaviour {
    [Tooltip("Speed parallax saat sedang idle (tidak transisi menu)")]
    public float idleSpeed;
    [Tooltip("Speed parallax saat sedang transisi menu")]
    public float moveSpeed;

    private bool isMoving;

    public List<ParallaxElement> parallaxElements;
    public RectTransform fallingLeaves;
    public float[] fallingLeavesCoordinates;
    // Use this for initialization
    void Start () {
        foreach (var item in parallaxElements) {
            foreach (var image in item.img) {
                // Index 0 of screenCoordinates is the initial texture offset, and the idle scroll
                // goes on from it.
                image.material.SetTextureOffset("_MainTex", new Vector2(item.screenCoordinates[0], 0));
            }
            item.offset = item.screenCoordinates[0];
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (!isMoving) {
            for (int i = 0; i < parallaxElements.Count; i++) {
                // The first element is skipped, so it moves only in MoveToScreenX.
                if (i == 0) {
                    continue;
                }
                // Mathf.Repeat wraps into 0..1: an offset of 0.95 plus a step of 0.1 gives 0.05.
                parallaxElements[i].offset = Mathf.Repeat(parallaxElements[i].offset + Time.deltaTime * idleSpeed * parallaxElements[i].speedRatio, 1);
                foreach (var image in parallaxElements[i].img) {
                    image.material.SetTextureOffset("_MainTex", new Vector2(parallaxElements[i].offset, 0));
                }
            }
        }
    }

    public void MoveToScreenX(float duration, int screenIndex) {
        var forceModule = fallingLeaves.gameObject.GetComponent<ParticleSystem>().forceOverLifetime;
        // The leaves' force over lifetime stays off during the move and is turned back on when the
        // leaves tween ends.
        forceModule.enabled = false;
        isMoving = true;
        int count = 0;
        bool isRight = true;
        // Direction comes from element 1 alone: when its current offset is at or above the target,
        // isRight is set and every layer's offset decreases.
        if (parallaxElements[1].img[0].material.GetTextureOffset("_MainTex").x < parallaxElements[1].screenCoordinates[screenIndex]) {
            isRight = false;
        }
        float prevDelta = 0;
        foreach (var pe in parallaxElements) {
            float offset = pe.img[0].material.GetTextureOffset("_MainTex").x;
            float end = pe.screenCoordinates[screenIndex];
            // A layer already exactly at its target gets no tween and adds nothing to count or
            // prevDelta.
            if(offset == pe.screenCoordinates[screenIndex]) {
                continue;
            }
            // The end is shifted by a whole unit so every layer moves the same way. For example,
            // isRight with offset 0.2 and target 0.7 tweens to -0.3.
            if (isRight && offset < end) {
                end -= 1;
            }
            else if (!isRight && offset > end) {
                end += 1;
            }
            // A later layer's travel grows one unit at a time until it is at least the previous
            // layer's. For example, previous travel 0.8, offset 0.5, end 0.3 (isRight) becomes end
            // -0.7 for a travel of 1.2.
            if (count >= 1 && prevDelta > Mathf.Abs(offset - end)) {
                do {
                    if (isRight) {
                        end -= 1f;
                    }
                    else {
                        end += 1f;
                    }
                } while (prevDelta > Mathf.Abs(offset - end));
            }
            LeanTween.value(offset, end, duration).setOnUpdate((float val) => {
                foreach (var image in pe.img) {
                    image.material.SetTextureOffset("_MainTex", new Vector2(val, 0));
                }
            }).setEaseInOutSine().setOnComplete(() => {
                // On completion the offset snaps to the stored in-range coordinate, undoing the
                // whole-unit shift, and pe.offset follows so idle drift resumes from there.
                foreach (var image in pe.img) {
                    image.material.SetTextureOffset("_MainTex", new Vector2(pe.screenCoordinates[screenIndex], 0));
                }
                pe.offset = pe.screenCoordinates[screenIndex];
            });

            prevDelta = Mathf.Abs(offset - end);
            count++;
        }
        LeanTween.value(fallingLeaves.anchoredPosition.x, fallingLeavesCoordinates[screenIndex], duration).setOnUpdate((float val) => {
            var tempFallingLeaves = fallingLeaves.anchoredPosition;
            tempFallingLeaves.x = val;
            fallingLeaves.anchoredPosition = tempFallingLeaves;
        }).setOnComplete(() => { isMoving = false; forceModule.enabled = true; });
    }

    public void MoveToLobby() {
        // Moves to screen index 2 over two seconds.
        MoveToScreenX(2f, 2);
    }
}

[Serializable]
public class ParallaxElement {
    [Tooltip("Gameobject Image yang ingin digerakkan")]
    public Image[] img;
    [Tooltip("Ratio speed gerakan image dibanding dengan variable idleSpeed atau moveSpeed yang di set")]
    [Range(0f, 1f)]
    public float speedRatio;
    [Tooltip("Koordinat offset X untuk setiap screen")]
    [Range(0f, 1f)]
    public float[] screenCoordinates;
    [HideInInspector]
    public float offset = 0.3f;
}
