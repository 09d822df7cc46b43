/*
 * Implements a floating on-screen joystick driven by mouse button 0. A press moves the base and
 * head to the pointer. Dragging sets Horizontal and Vertical from the pointer offset, clamped to
 * MovementRange. On release, the raw values drop to zero at once while the smoothed values ease
 * back to zero. Update runs ProcessJoystick each frame only while IsJoystickEnabled is true, and
 * the base and head images are visible only while the button is held.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    public class OnScreenJoystick : MonoBehaviour
    {
        public Image JoystickHead;
        public bool IsJoystickEnabled = true;

        public float MovementRange = 50f;
		/// <summary>
		/// When the pointer goes past MovementRange times this factor, the base is dragged along
		/// behind it.
		/// </summary>
		[Range(1,5)] public float JoystickFollowRate = 1.5f;

		public Vector2 LastReading = Vector2.zero;
		public bool IsJoystickActive;
		public Vector2 StartPosition;
		public bool IsSmoothing;
		public float SmoothingSpeed = 1f;

		public float HorizontalRaw;
		public float VerticalRaw;
        public float Horizontal;
        public float Vertical;

        private RectTransform _rt;

        RectTransform rt
        {
            get
            {
                if (_rt == null)
                {
                    _rt = GetComponent<RectTransform>();
                }
                return _rt;
            }
        }

        private void Start()
        {

        }

        private void Update()
		{
		    if (IsJoystickEnabled)
		    {
                ProcessJoystick();
		    }
		}

		void ProcessJoystick()
		{
			//Checks clicked
			if(Input.GetMouseButtonDown(0))
			{
				IsJoystickActive = true;
				HandleInput();
			}

			//If released, resets to start position
			if(!Input.GetMouseButton(0) && IsJoystickActive)
			{
				// The last raw reading is snapshotted, so the smoothing decay starts from the
				// direction held at release.
				IsJoystickActive = false;
                IsSmoothing = true;
                LastReading = new Vector2(HorizontalRaw, VerticalRaw);
				
                HorizontalRaw = VerticalRaw = 0f;

            }

			//Process head
			if(IsJoystickActive)
			{
                HandleJoystickHead();
			}
            else
            {
                HandleSmoothing();
            }

            // Both images are shown only while the joystick is held, and are hidden again in the
            // frame it is released.
            var image = GetComponent<Image>();
		    var state = IsJoystickActive;
		    JoystickHead.enabled = state;
		    image.enabled = state;
		}

		void HandleSmoothing()
		{
			if(IsSmoothing)
			{
				// Each frame moves the reading a fraction delta×SmoothingSpeed toward zero; for
				// example, with speed 1 and a 0.016 s delta, about 1.6% is removed. Once both axes
				// are under 0.01, the reading snaps to zero and smoothing stops.
				LastReading = Vector2.Lerp(LastReading, Vector2.zero, TimeManager.PlayerDeltaTime * SmoothingSpeed);
				if(Mathf.Abs(LastReading.x) < 0.01f && Mathf.Abs(LastReading.y) < 0.01f)
				{
					IsSmoothing = false;
					LastReading = Vector2.zero;
				}

				Horizontal = LastReading.x;
				Vertical = LastReading.y;
			}
		}

		void HandleJoystickHead()
        {
            // For example, with a range of 50 and a follow rate of 1.5, a pointer 100 px from the
            // start exceeds 75, so the base moves 25 px toward it, the head sits on the 50 px rim
            // and the output is a unit vector. A pointer 25 px away gives an output of length 0.5.
            var sqrRangeValue = MovementRange * MovementRange;
			Vector2 ptrPos = Input.mousePosition.xy();

            Vector2 dir = ptrPos - StartPosition;
			Vector2 dirNormalized = dir.normalized;
            if(dir.sqrMagnitude > sqrRangeValue) //outside of bounds
            {
                if (dir.sqrMagnitude > sqrRangeValue * JoystickFollowRate * JoystickFollowRate)
                {
                    //follow handle
					Vector2 delta = dirNormalized * (dir.magnitude - MovementRange * JoystickFollowRate);
					rt.position += delta.xy0();
                     StartPosition = rt.position;
                }

				dir = dirNormalized * MovementRange;
                
            }
            else // inside of bounds
            {
                dirNormalized *= dir.magnitude / MovementRange;
            }

			HorizontalRaw = Horizontal = dirNormalized.x;
			VerticalRaw = Vertical = dirNormalized.y;

            JoystickHead.transform.localPosition = dir;
        }

		void HandleInput()
		{
			// The press point becomes both the base position and StartPosition, the centre from
			// which offsets are measured.
			JoystickHead.transform.position = Input.mousePosition;
			
			var pos = Input.mousePosition;
			rt.position = pos;
			StartPosition = pos;
		}
    }
}
