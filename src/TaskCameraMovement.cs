/*
 * Scrolls the task map by gliding the scroll container toward a height derived from the current
 * level and keeping the camera's height tied to that container. While the glide runs, the canvas
 * group stops blocking raycasts so the map can't be dragged, and it blocks them again once the
 * glide ends or no move is needed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IxsaLin;

public class TaskCameraMovement : MonoBehaviour {

    public static TaskCameraMovement mcamera;

    void Awake() {
        mcamera = this;
    }

    //information
    public RectTransform container;

    public static int StarPointMoveIndex = 0;

    public CanvasGroup canvasGroup;

    public void CameraPosUpdate() {
        // Container units map to world units at 100 to 1 with the sign flipped, so an anchored y
        // of 900 puts the camera at y -9.
        transform.position = new Vector3(transform.position.x, -container.anchoredPosition.y * 0.01f, transform.position.z);
    }

    public void MoveToStartPos() {
        // The coroutine is started by name, so this string must stay equal to the method's name.
        StartCoroutine("DoAutoMove");
    }

    /// <summary>
    /// 缓动
    /// </summary>
    /// <returns></returns>
    IEnumerator DoAutoMove() {
        //计算出屏幕位置
        int curLevel = TaskMapManager.Instance.CurLevel;
        // Each five levels move the target 450 units down: level 20 gives -1800, and level 50
        // gives -4500, which is clamped to -4068.
        float toPos = curLevel / 5f * -450f;
        toPos = toPos < -4068f ? -4068f : toPos;
        if (curLevel <= 6) {
            toPos = 0;
        }

        float startPos = container.anchoredPosition.y;
        //相距无几，不用移动
        if (Mathf.Abs(startPos - toPos) <= 40) {
            // A glide that hiding the map stopped leaves the slide disabled, so it is turned back on.
            EnableSlide();
            yield break;
        }

        float TotalTime = 1.5f;
        float ElapsedTime = 0;

        //移动中禁止滑动
        DisableSlide();
        yield return new WaitForSeconds(0.1f);
        while (ElapsedTime < TotalTime) {
            //计算动画位置
            float curPos = Mathf.SmoothStep(startPos, toPos, ElapsedTime / TotalTime);
            ElapsedTime += Time.deltaTime;
            container.anchoredPosition = new Vector2(container.anchoredPosition.x, curPos);
            //更新camera位置
            CameraPosUpdate();
            yield return new WaitForEndOfFrame();
        }
        EnableSlide();
        yield return null;
    }

    /// <summary>
    /// UI滑动
    /// </summary>
    void EnableSlide() {
        canvasGroup.blocksRaycasts = true;
    }


    /// <summary>
    /// 禁止ui滑动
    /// </summary>
    void DisableSlide() {
        canvasGroup.blocksRaycasts = false;
    }

}
