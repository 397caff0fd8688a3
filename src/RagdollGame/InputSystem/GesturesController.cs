/*
 * Tracks which finger is driving a drag gesture, ignoring gestures while input is disabled.
 */
using UnityEngine;

namespace RagdollGame.InputSystem
{
	public class GesturesController : SampleBase
	{
		private bool _isInputEnabled = true;
		/// <summary>
		/// Set to the finger that started the drag and reset to -1, meaning no finger, once that
		/// finger's gesture reports any phase other than Updated.
		/// </summary>
		private int _dragFingerIndex = -1;

		public void EnableInput()
		{
			_isInputEnabled = true;
		}

		public void DisableInput()
		{
			_isInputEnabled = false;
		}

		void OnDrag(DragGesture gesture)
		{
			if(_isInputEnabled == false) return;

			var finger = gesture.Fingers[0];
			
			if( gesture.Phase == ContinuousGesturePhase.Started )
			{
				_dragFingerIndex = finger.Index;
			}
			else if( finger.Index == _dragFingerIndex && gesture.Phase != ContinuousGesturePhase.Updated )
			{
				_dragFingerIndex = -1;
			}
		}		

		protected override string GetHelpText()
		{
			return string.Empty;
		}
	}
}
