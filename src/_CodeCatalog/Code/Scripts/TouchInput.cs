/*
 * Tracks one touch through a gesture: its timer, points, direction sequence and processing flags.
 * Each reset gives it a new id from a shared counter. Setting touchPhase to Ended from any other
 * phase raises GameEventManager.TouchReleased with the id.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchInput
{
	private TouchPhase _touchPhase;

	public TouchInput()
	{
		pointArray = new List<Vector3>();
		gestureSequence = new List<GameController.Direction>();

		ResetVariables();
	}

	public float timer { get; set; }
	public bool active { get; set; }
	public bool startedProcessing { get; set; }
	public int index { get; set; }
	public bool multitouch { get; set; }
	public int lastProcessedPointIndex { get; set; }
	public bool processedThisFrame { get; set; }

	public TouchPhase touchPhase
	{
		get { return _touchPhase; }
		set
		{
			// No release event is raised for id -1 or for a repeated Ended assignment.
			if (id != -1)
			{
				if (_touchPhase != TouchPhase.Ended && value == TouchPhase.Ended)
				{
					GameEventManager.TouchReleased(id);
				}
			}
			_touchPhase = value;
		}
	}

	public GameController.Direction lastSubDirection { get; set; }
	public GameController.Direction lastDirection { get; set; }
	public Vector3 lastAnchorPoint { get; set; }
	public List<Vector3> pointArray { get; set; }
	public List<GameController.Direction> gestureSequence { get; set; }

	public int id { get; set; }
	public static int idCount { get; set; }

	public bool usedForKeys { get; set; }

	public void ResetVariables()
	{
		timer = 0f;
		active = false;
		startedProcessing = false;
		index = -1;
		multitouch = false;
		lastProcessedPointIndex = 0;
		processedThisFrame = false;
		touchPhase = TouchPhase.Canceled;
		
		lastSubDirection = GameController.Direction.None;
		lastDirection = GameController.Direction.None;
		lastAnchorPoint = Vector3.zero;
		pointArray.Clear();
		gestureSequence.Clear();
		
		// Each reset takes the next counter value, so a reused TouchInput gets a fresh id and no
		// longer matches tags that hold its old id.
		id = idCount++;

		usedForKeys = false;
	}
}
