/*
 * Collects each object that collides with this one into KickedGameObjects, adding another entry
 * for every new contact, until CleanKickedGameObjects empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RagdollGame.WeaponSystem
{
	public class WeaponCollisionController : MonoBehaviour
	{
		public List<GameObject> KickedGameObjects = new List<GameObject>();

		/// <summary>
		/// Update copies the collision flag into _isDetected and then clears it, so _isDetected
		/// shows whether a collision arrived since the previous Update.
		/// </summary>
		private bool _isCollision;
		private bool _isDetected;
        
		private void OnCollisionEnter (Collision collision)
		{
			_isCollision = true;
			KickedGameObjects.Add (collision.gameObject);
		}

		private void Update ()
		{
			if (_isCollision)
			{
				if (!_isDetected)
				{
					_isDetected = true;
				}
			}
			else
			{
				if (_isDetected)
				{
					_isDetected = false;
				}
			}
            
			_isCollision = false;
		}

		public void CleanKickedGameObjects ()
		{
			KickedGameObjects.Clear ();
		}
	}
}
