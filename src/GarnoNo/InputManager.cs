/*
 * Collects each frame's movement axes and touch state into one singleton, which other code reads
 * through static properties. Each Update first fills the horizontal and vertical readings from
 * Unity's input axes. When the on-screen joystick is enabled and busy, its values replace them. It
 * then clears the touch readings and rebuilds them by splitting the screen at its horizontal
 * midpoint. Touches claimed by TouchOverride or lying over a UI object are left out of every
 * reading. Code that reads these values before this component's Update in a frame sees the
 * previous frame's values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GarnoNo
{
    public class InputManager : MonoSingleton<InputManager>
    {
        [Header("Input Toggles")]
        public bool IsScreenJoystickActive; //screenjoystick toggle
        public OnScreenJoystick OnScreenJoystick;

        [Header("Axis Toggles")]
        public bool IsHorizontalActive = true;
        public bool IsVerticalActive = true;

        [Header("Input Values")]
        public float HorizontalReading;
        public float VerticalReading;

        [Space(5)]
        public float HorizontalRawReading;
        public float VerticalRawReading;

        [Header("Touch Area Values")]
        public bool LeftSideTouchingReading;
        public bool RightSideTouchingReading;
        public bool LeftSideTouchDownReading;
        /// <summary>
        /// Each of these flags is rewritten for every counted touch on its side, so the last such
        /// touch in Input.touches decides it.
        /// </summary>
        public bool RightSideTouchDownReading;
        /// <summary>
        /// Drag delta and touch position come only from the first touch, and stay zero when that
        /// touch is filtered out, even if later touches were counted.
        /// </summary>
        public Vector2 DragDeltaReading;
        public Vector2 TouchPosReading;

        #region helper vars
        /// <summary>
        /// Every static accessor reads through Instance, so the singleton must exist before any of
        /// them is used.
        /// </summary>
        public static float Horizontal
        {
            get
            {
                return Instance.HorizontalReading;
            }
        }

        public static float Vertical
        {
            get
            {
                return Instance.VerticalReading;
            }
        }

        public static float HorizontalRaw
        {
            get
            {
                return Instance.HorizontalRawReading;
            }
        }

        public static float VerticalRaw
        {
            get
            {
                return Instance.VerticalRawReading;
            }
        }

        public static bool LeftSideTouching
        {
            get
            {
                return Instance.LeftSideTouchingReading;
            }
        }

        public static bool RightSideTouching
        {
            get
            {
                return Instance.RightSideTouchingReading;
            }
        }

        public static bool LeftSideTouchDown
        {
            get
            {
                return Instance.LeftSideTouchDownReading;
            }
        }

        public static bool RightSideTouchDown
        {
            get
            {
                return Instance.RightSideTouchDownReading;
            }
        }

        public static bool ScreenTouchDown
        {
            get
            {
                return LeftSideTouchDown || RightSideTouchDown;
            }
        }

        public static bool ScreenTouching
        {
            get
            {
                return LeftSideTouching || RightSideTouching;
            }
        }

        public static Vector2 DragDelta
        {
            get
            {
                return Instance.DragDeltaReading;
            }
        }

        public static Vector2 TouchPos
        {
            get
            {
                return Instance.TouchPosReading;
            }
        }

        /// <summary>
        /// Divides by screen size to give a 0 to 1 fraction, so a touch at (540, 960) on a 1080 by
        /// 1920 screen gives (0.5, 0.5). It gives (0, 0) whenever no first touch was counted.
        /// </summary>
        public static Vector2 TouchPosRate
        {
            get
            {
                Vector2 pos = TouchPos;
                pos.x /= Screen.width;
                pos.y /= Screen.height;

                return pos;
            }
        }
        #endregion

        /// <summary>
        /// When the override returns true for a touch position, that touch is ignored for every
        /// reading here.
        /// </summary>
        public delegate bool TouchOverrideCheck(Vector2 touchPos);
        public TouchOverrideCheck TouchOverride;
        private Vector2 previousMousePos;

        /// <summary>
        /// The joystick wins while IsJoystickActive or IsSmoothing is true. Otherwise the Input
        /// axis values stand.
        /// </summary>
        private bool IsScreenJoystickAvailable
        {
            get
            {
                return OnScreenJoystick != null && (OnScreenJoystick.IsJoystickActive || OnScreenJoystick.IsSmoothing);
            }
        }

        protected void Awake()
        {
        }

        void Start()
        {
            RightSideTouchingReading = LeftSideTouchingReading = RightSideTouchDownReading = LeftSideTouchDownReading = false;
            // The coroutine runs once. It clears the down flags at the end of the first frame,
            // after that frame's Update has set them.
            StartCoroutine(InputReset());
        }

        IEnumerator InputReset()
        {
            yield return new WaitForEndOfFrame();
            RightSideTouchDownReading = LeftSideTouchDownReading = false;
        }

        void Update()
        {
            HandleHorizontalVerticalInput();
            HandleRightLeftSideTouch();
        }

        void HandleHorizontalVerticalInput()
        {
            if (IsHorizontalActive)
            {
                // GetAxis gives the smoothed value and GetAxisRaw the unsmoothed one. Both are
                // written first so that an idle joystick leaves keyboard or gamepad input in
                // place.
                HorizontalReading = Input.GetAxis("Horizontal");
                HorizontalRawReading = Input.GetAxisRaw("Horizontal");

                if (IsScreenJoystickActive)
                {
                    if (IsScreenJoystickAvailable)
                    {
                        HorizontalReading = OnScreenJoystick.Horizontal;
                        HorizontalRawReading = OnScreenJoystick.HorizontalRaw;
                    }
                }
            }

            if (IsVerticalActive)
            {
                VerticalReading = Input.GetAxis("Vertical");
                VerticalRawReading = Input.GetAxisRaw("Vertical");

                if (IsScreenJoystickActive)
                {
                    if (IsScreenJoystickAvailable)
                    {
                        VerticalReading = OnScreenJoystick.Vertical;
                        VerticalRawReading = OnScreenJoystick.VerticalRaw;
                    }
                }
            }
        }

        void HandleRightLeftSideTouch()
        {
            // Every touch reading is reset each frame, so with no touches all flags are false and
            // both vectors are zero.
            RightSideTouchingReading = LeftSideTouchingReading = RightSideTouchDownReading = LeftSideTouchDownReading = false;
            DragDeltaReading = Vector2.zero;
            TouchPosReading = Vector2.zero;

            if (Input.touchCount > 0)
            {
                int width = Screen.width;
                foreach(Touch touch in Input.touches)
                {
                    // The override is checked before the UI test, so a touch it claims never
                    // reaches EventSystem.
                    if (TouchOverride != null && TouchOverride(touch.position))
                    {
                        //overriden with some other object
                        continue;
                    }

                    // The fingerId lets the check test this particular touch. EventSystem.current
                    // has to exist in the scene, because it is dereferenced directly.
                    if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                    {
                        //overriden with ui object
                        continue;
                    }

                    // fx is the touch x as a fraction of the width. Exactly 0.5 falls to the left,
                    // so x = 540 on a 1080-wide screen counts as a left touch.
                    float fx = touch.position.x / width;
                    if (fx > 0.5f)
                    {
                        RightSideTouchingReading = true;
                        RightSideTouchDownReading = touch.phase == TouchPhase.Began;
                    }
                    else
                    {
                        LeftSideTouchingReading = true;
                        LeftSideTouchDownReading = touch.phase == TouchPhase.Began;
                    }
                }

                // The first touch is checked again against the same two filters, because the loop
                // above does not record which touches passed.
                Touch t = Input.touches[0];
                if (TouchOverride == null || !TouchOverride(t.position))
                {
                    if (!EventSystem.current.IsPointerOverGameObject(t.fingerId))
                    {
                        DragDeltaReading = t.deltaPosition;
                        TouchPosReading = t.position;
                    }
                }
            }
        }
    }
}
