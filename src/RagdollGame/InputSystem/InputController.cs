/*
 * Samples pointer positions and touch count each frame for other components to read through the
 * getters. On Android and iPhone it reads up to two touches; elsewhere it reads the mouse as the
 * primary position and counts pressed buttons. Start also hands its log interface to
 * LogController.
 */
using UnityEngine;
using RagdollGame.DebugSystem;

namespace RagdollGame.InputSystem
{
	public class InputController : MonoBehaviour
	{
		public LogControllerInterface LogControllerInterfaceComponent;

		private Transform _transform;

		private Vector3 _inputPrimaryPosition = Vector3.zero;
		private Vector3 _inputSecondaryPosition = Vector3.zero;

		private bool _touchPrimaryDetected;
		private bool _touchSecondaryDetected;

		/// <summary>
		/// Only written by InputTouchUpdate when a touch or a mouse press is seen, so this keeps
		/// its last value after the release.
		/// </summary>
		private int _touchAmount;

		void Start()
		{
			_transform = gameObject.transform;

			// LogController's log target is set through the type, so the last component to run
			// this sets it for every caller.
			AttachLogController();
		}

		void Update()
		{
			InputPositionUpdate();
			InputTouchUpdate();
		}

		public Vector3 GetPrimaryPosition()
		{
			return _inputPrimaryPosition;
		}

		public Vector3 GetSecondaryPosition()
		{
			return _inputSecondaryPosition;
		}

		public int GetTouchAmount()
		{
			return _touchAmount;
		}

		private void AttachLogController()
		{
			LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;
		}

		private void InputPositionUpdate()
		{
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Positions update only for one or two touches; any other count, zero included,
				// keeps the previous values and writes the debug message.
				if(Input.touchCount == 1)
				{
					_inputPrimaryPosition.x = Input.GetTouch(0).position.x;
					_inputPrimaryPosition.y = Input.GetTouch(0).position.y;
					_inputPrimaryPosition.z = 0.0f;
				}
				else if(Input.touchCount == 2)
				{
					_inputPrimaryPosition.x = Input.GetTouch(0).position.x;
					_inputPrimaryPosition.y = Input.GetTouch(0).position.y;
					_inputPrimaryPosition.z = 0.0f;

					_inputSecondaryPosition.x = Input.GetTouch(1).position.x;
					_inputSecondaryPosition.y = Input.GetTouch(1).position.y;
					_inputSecondaryPosition.z = 0.0f;
				}
				else
				{
					LogController.LogDebug("Touches detected more than 2.", _transform);
				}
			}
			else
			{
				_inputPrimaryPosition.x = Input.mousePosition.x;
				_inputPrimaryPosition.y = Input.mousePosition.y;
				_inputPrimaryPosition.z = Input.mousePosition.z;
			}
		}

		private void InputTouchUpdate()
		{
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if(Input.touchCount > 0)
				{
					_touchPrimaryDetected = true;
					_touchAmount = Input.touchCount;
				}
			}
			else
			{
				if(Input.GetMouseButtonDown(0))
				{
					_touchPrimaryDetected = true;

					// GetMouseButtonDown is true only on the press frame, so two touches are
					// counted only when both buttons go down in the same frame.
					if(Input.GetMouseButtonDown(1))
					{
						_touchSecondaryDetected = true;
						_touchAmount = 2;
					}
					else
					{
						_touchAmount = 1;
					}
				}
			}
		}
	}
}
