// Stand-in for Simple Waypoint System (SWS): a small working path mover along a curve through a path's child transforms.
using System.Collections.Generic;
using UnityEngine;

namespace SWS
{
	/// <summary>
	/// A path whose waypoints are its child transforms, in order.
	/// </summary>
	public class BezierPathManager : MonoBehaviour
	{
		private const int SamplesPerSegment = 8;

		private List<Vector3> _points;

		/// <summary>
		/// Recomputes the curve through the waypoints' current world positions: a Catmull-Rom
		/// curve, sampled into a polyline that starts and ends at the first and last waypoint.
		/// </summary>
		public void CalculatePath()
		{
			List<Vector3> waypoints = new List<Vector3>();
			for (int i = 0; i < transform.childCount; i++)
				waypoints.Add(transform.GetChild(i).position);

			_points = new List<Vector3>();
			for (int i = 0; i < waypoints.Count - 1; i++)
			{
				Vector3 p0 = waypoints[System.Math.Max(i - 1, 0)];
				Vector3 p1 = waypoints[i];
				Vector3 p2 = waypoints[i + 1];
				Vector3 p3 = waypoints[System.Math.Min(i + 2, waypoints.Count - 1)];
				for (int s = 0; s < SamplesPerSegment; s++)
				{
					float t = (float)s / SamplesPerSegment;
					_points.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
						+ (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t)));
				}
			}
			if (waypoints.Count > 0)
				_points.Add(waypoints[waypoints.Count - 1]);
		}

		/// <summary>
		/// The sampled curve, calculated on first use when CalculatePath has not run yet.
		/// </summary>
		internal List<Vector3> Points
		{
			get
			{
				if (_points == null)
					CalculatePath();
				return _points;
			}
		}
	}

	/// <summary>
	/// Moves its transform along pathContainer's curve, one pass taking speed seconds;
	/// positionOnPath runs from 0 to 1 in each pass and is -1 while not on a path.
	/// </summary>
	public class bezierMove : MonoBehaviour
	{
		public enum LoopType
		{
			none,
			loop,
			pingPong
		}

		public BezierPathManager pathContainer;
		public bool onStart;
		public bool moveToPath;
		public LoopType loopType = LoopType.none;
		public float speed = 1f;
		public float positionOnPath = -1f;

		private List<Vector3> _pass = new List<Vector3>();
		private float _passLength;
		private bool _isMoving;
		private bool _isPaused;
		private bool _isReversed;

		private void Start()
		{
			if (onStart)
				StartMove();
		}

		private void Update()
		{
			if (!_isMoving || _isPaused)
				return;

			positionOnPath += Time.deltaTime / speed;
			if (positionOnPath < 1f)
			{
				transform.position = PointAt(positionOnPath);
				return;
			}

			transform.position = PointAt(1f);
			switch (loopType)
			{
				case LoopType.none:
					Stop();
					break;
				case LoopType.loop:
					BeginPass(false);
					break;
				case LoopType.pingPong:
					_isReversed = !_isReversed;
					BeginPass(false);
					break;
			}
		}

		/// <summary>
		/// Starts a pass along the curve from its beginning; with moveToPath the pass first
		/// runs from the current position to the curve's start.
		/// </summary>
		public void StartMove()
		{
			if (pathContainer == null)
				return;

			_isReversed = false;
			BeginPass(moveToPath);
			_isMoving = true;
			_isPaused = false;
			transform.position = PointAt(0f);
		}

		public void Stop()
		{
			_isMoving = false;
			_isPaused = false;
			positionOnPath = -1f;
		}

		public void Pause()
		{
			_isPaused = true;
		}

		public void Resume()
		{
			_isPaused = false;
		}

		private void BeginPass(bool fromCurrentPosition)
		{
			_pass = new List<Vector3>(pathContainer.Points);
			if (_isReversed)
				_pass.Reverse();
			if (fromCurrentPosition)
				_pass.Insert(0, transform.position);

			_passLength = 0f;
			for (int i = 1; i < _pass.Count; i++)
				_passLength += Vector3.Distance(_pass[i - 1], _pass[i]);

			positionOnPath = 0f;
		}

		/// <summary>
		/// The point at fraction t of the pass's length.
		/// </summary>
		private Vector3 PointAt(float t)
		{
			if (_pass.Count == 0)
				return transform.position;

			float remaining = t * _passLength;
			for (int i = 1; i < _pass.Count; i++)
			{
				float segment = Vector3.Distance(_pass[i - 1], _pass[i]);
				if (segment > 0f && remaining <= segment)
					return Vector3.Lerp(_pass[i - 1], _pass[i], remaining / segment);
				remaining -= segment;
			}
			return _pass[_pass.Count - 1];
		}
	}
}
