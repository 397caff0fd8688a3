/*
 * Wraps primary pointer input so callers get the same queries from a mouse or, on iPhone, from the
 * first touch. Update must be called once per frame before the queries: on iPhone it derives the
 * release edge from the previous frame's touch state and caches the last touch position, which the
 * position getters return after the finger lifts.
 */
using UnityEngine;

namespace RagdollGame.InputSystem
{
	public class CustomInput
	{
		/// <summary>
		/// True only on the first frame with nothing pressed after a frame that was pressed.
		/// </summary>
		private static bool _isMouseUp = false;
		private static bool _isPreviousFrameDown = false;

		/// <summary>
		/// Stored with Y measured from the top of the screen, as GetMouseInvertedPosition returns
		/// it.
		/// </summary>
		private static Vector2 _lastMousePosition = Vector2.zero;

		public static void Update()
		{
			if(_isPreviousFrameDown && !IsMouseDown() )
			{
				_isMouseUp = true;
			}
			else
			{
				_isMouseUp = false;
			}

			if(Input.touchCount > 0)
			{
				_lastMousePosition = new Vector2(Input.GetTouch(0).position.x, Screen.height - Input.GetTouch(0).position.y);
			}

			_isPreviousFrameDown = IsMouseDown();
		}

		public static bool IsMouseDown()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return Input.touchCount > 0;
			}
			else
			{
				return Input.GetMouseButton(0);
			}
		}

		public static bool IsMouseDownOnThisFrame()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
			}
			else
			{
				return Input.GetMouseButtonDown(0);
			}
		}

		public static bool IsMouseUpOnThisFrame()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return _isMouseUp;
			}
			else
			{
				return Input.GetMouseButtonUp(0);
			}
		}

		/// <summary>
		/// Flips Y to a top-left origin: with a screen height of 1080, a pointer at y 1000 returns
		/// y 80.
		/// </summary>
		public static Vector2 GetMouseInvertedPosition()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if(Input.touchCount > 0)
				{
					return new Vector2(Input.GetTouch(0).position.x, Screen.height - Input.GetTouch(0).position.y);
				}
				else
				{
					return _lastMousePosition;
				}
			}
			else
			{
				return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			}
		}

		public static Vector2 GetMousePosition()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if(Input.touchCount > 0)
				{
					return new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
				}
				else
				{
					// This cache holds the inverted Y from Update, so it is flipped back to match
					// the live touch value above.
					return new Vector2(_lastMousePosition.x, Screen.height - _lastMousePosition.y);
				}
			}
			else
			{
				return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			}
		}
	}
}
