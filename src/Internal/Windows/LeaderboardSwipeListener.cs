/*
 * Turns horizontal mouse or touch drags into leaderboard switches. While the button is held,
 * Update tracks the pointer's X offset from where the press began. Past minValueToMove, the
 * leaderboard window follows the drag. Past minValueToSwipe, input is blocked and a child Next or
 * Previous button performs the switch. On release, DOTween moves the window back to zero. Input is
 * blocked for startingDelay seconds after Start, and once the window hides or a swipe fires.
 */
using System.Collections;
using DG.Tweening;
using H.Framework;
using UnityEngine;

namespace H.Internal.Windows
{
    public class LeaderboardSwipeListener : MonoBehaviour
    {
        WindowLeaderboards windowLeaderboards;
        RectTransform windowTransform;

        [SerializeField]
        float startingDelay;

        [SerializeField]
        float minWidthPercentToSwipe;
        float minValueToSwipe;

        [SerializeField]
        float minWidthPercentToMove;
        float minValueToMove;

        bool isBlocked;
        bool isHoldDown;
        float startingXPosition;

        [SerializeField]
        float backTime = 0.1f;

        void Start()
        {
            windowLeaderboards = HFramework.Windows.GetWindow<WindowLeaderboards>();
            // Without a leaderboards window there is nothing to drag, so the component removes
            // itself.
            if (windowLeaderboards == null) {
                Destroy(this);
                return;
            }

            windowTransform = windowLeaderboards.GetComponent<RectTransform>();
            windowLeaderboards.OnWindowHide += BlockInput;

            // The thresholds are fractions of the screen width, read once at Start. At width 1080,
            // 0.3 gives 324 pixels to swipe and 0.05 gives 54 pixels to start moving.
            minValueToSwipe = minWidthPercentToSwipe * Screen.width;
            minValueToMove = minWidthPercentToMove * Screen.width;

            if (startingDelay > 0f) {
                isBlocked = true;
                StartCoroutine(UnblockAfterDelay(startingDelay));
            }
        }

        IEnumerator UnblockAfterDelay(float delay)
        {
            // A realtime wait, so the delay still runs when timeScale is zero.
            yield return new WaitForSecondsRealtime(delay);
            this.isBlocked = false;
        }

        void Update()
        {
            if (!isBlocked) {
                if (Input.GetMouseButton(0))
                {
                    // A press starts tracking only once, and ProcessHoldDown runs in the same
                    // frame with an offset of zero.
                    if (!isHoldDown) {
                        StartProcess();
                    }
                }
                else if (isHoldDown)
                {
                    EndProcess();
                }

                if (isHoldDown)
                {
                    ProcessHoldDown();
                }
            }
        }

        public void StartProcess()
        {
            // External callers are ignored while input is blocked, just as Update ignores input
            // then.
            if (isBlocked) {
                return;
            }

            isHoldDown = true;
            startingXPosition = Input.mousePosition.x;
        }

        public void EndProcess()
        {
            isHoldDown = false;
            // BlockInput sets isBlocked before calling this, so a swipe or a hide leaves the
            // window where it is instead of tweening it back.
            if (!isBlocked) {
                windowTransform.DOAnchorPos(Vector2.zero, backTime);
            }
        }

        void ProcessHoldDown()
        {
            float horizontalMove = Input.mousePosition.x - startingXPosition;
            float absMove = Mathf.Abs(horizontalMove);
            if (absMove >= minValueToSwipe)
            {
                // Only UnblockAfterDelay clears isBlocked, so after this no later frame can fire a
                // second swipe.
                BlockInput();
                // A drag to the right picks the next game; a drag to the left picks the previous
                // one.
                if (horizontalMove > 0) {
                    NextLeaderboardButton button = GetComponentInChildren<NextLeaderboardButton>();
                    if (button != null) {
                        button.Swipe(windowLeaderboards);
                    }
                }
                else {
                    PreviousLeaderboardButton button = GetComponentInChildren<PreviousLeaderboardButton>();
                    if (button != null) {
                        button.Swipe(windowLeaderboards);
                    }
                }
            }

            else if (absMove > minValueToMove) {
                // The window trails the pointer by the move threshold, so it starts from zero.
                // With minValueToMove 54, a drag of +100 places it at 46 and a drag of -100 places
                // it at -46.
                float moveValue = (horizontalMove > 0) ? horizontalMove - minValueToMove : horizontalMove + minValueToMove;
                windowTransform.anchoredPosition = new Vector2(moveValue, 0);
            }
        }

        void BlockInput()
        {
            isBlocked = true;
            EndProcess();
        }

        void OnDestroy() {
            // This is null when Start destroyed the component before subscribing.
            if (windowLeaderboards != null) {
                windowLeaderboards.OnWindowHide -= BlockInput;
            }
        }
    }
}
