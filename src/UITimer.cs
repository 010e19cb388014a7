/*
 * A countdown to an end time measured in game-time seconds. Its children stay hidden until the
 * time left drops to displayThreshold, and then they are shown. Each time the value in seconds
 * changes, the text is rewritten in the chosen format. When the count crosses from positive to
 * zero or below, every expiration call runs once.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex;

public class UITimer : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh tk2dText;
	[SerializeField]
	private Format format;
	
	[SerializeField]
	private List<SerializedFunctionCall> onExpiration;
	
	/// <summary>
	/// MaxValue stands for no end time. Together with the MaxValue tick, it means the first real
	/// value always redraws.
	/// </summary>
	private long endTime = long.MaxValue;
	private long previousTickValue = long.MaxValue;
	
	private bool previousTickVisible = false;
	
	[SerializeField]
	private int displayThreshold = int.MaxValue;
	[SerializeField]
	private bool hideOnAwake = true;
	
	private enum Format
	{
		Digital, Full, Concise, Ballpark
	}
	
	void Awake ()
	{
		if (hideOnAwake)
		{
			// Children are hidden at start. They are shown in Update once the time is low, or
			// right away if Update decides they should be visible.
			foreach (Transform child in transform)
			{	
				child.gameObject.SetActive (false);
			}
		}
	}

	public void Reset (long endTime)
	{
		this.endTime = endTime;
		// Clearing the previous tick forces a redraw. If the new end time has already passed, the
		// expiration calls also fire in the Update below.
		previousTickValue = long.MaxValue;
		Update ();
	}
	
	void Update ()
	{
		long remaining = endTime - AbstractManagers.GameTime.seconds;
		
		// Example: with a threshold of 60, 61 seconds left keeps the children hidden and 60 shows
		// them. With the default int.MaxValue, they are always shown.
		bool time_is_low = displayThreshold >= remaining;
		
		if (previousTickVisible != time_is_low)
		{
			previousTickVisible = time_is_low;
			
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive (time_is_low);
			}
		}
		
		if (time_is_low && previousTickValue != remaining)
		{
			// Expiration runs only on the step from above zero to zero or below, so later negative
			// ticks do not repeat it.
			if(previousTickValue > 0 && remaining <= 0)
			{
				for (int i = 0; i < onExpiration.Count; i++)
				{
					onExpiration[i].Call (gameObject, false);
				}
			}
			previousTickValue = remaining;
			
			switch (format)
			{
			case Format.Digital:
				tk2dText.text = FormatUtils.TimeDigital (remaining);
				break;
			case Format.Full:
				tk2dText.text = FormatUtils.TimeFull (remaining);
				break;
			case Format.Concise:
				tk2dText.text = FormatUtils.TimeConcise (remaining, 2);
				break;
			case Format.Ballpark:
				tk2dText.text = FormatUtils.TimeBallpark (remaining);
				break;
			}
		}
	}
}
