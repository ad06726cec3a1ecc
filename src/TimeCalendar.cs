using System.Collections;
using System.Globalization;
using System;
using UnityEngine;


/// <summary>
/// Drives an in-game calendar: one day passes every secondsToADay seconds of real time, and
/// OnNewDay fires after each step.
/// </summary>
public class TimeCalendar : MonoBehaviour
{
	internal System.DateTime startUtcTime;
	internal System.DateTime currentGameUtcTime;
	internal bool isTimeSet;

	internal Action<System.DateTime> OnNewDay;

	private int year;
	private int month;
	private int day;
	private int hour;

	private System.DateTime theDay;

	private int daysPlayed;


	private static TimeCalendar instance;


	public static TimeCalendar Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (TimeCalendar)FindObjectOfType(typeof(TimeCalendar));
				if (instance == null)
				{
					Debug.LogError(string.Format("No TimeCalendar found in scene, make sure it's added from the prefabs folder."));
				}
			}

			return instance;
		}
	}



	private float secondsToADay = 30;

	private int[] daysInMonth = new int[12];

	public void Awake()
	{
	}

	public IEnumerator Start()
	{
		year = System.DateTime.Now.Year;
		month = 1; // Jan
		day = 1; // First day
		
		RecalcDaysInMonth();

		// Day-month-year strings are parsed with a day-first culture, so "5-3-2024" reads as 5
		// March.
		CultureInfo culture = CultureInfo.GetCultureInfoByIetfLanguageTag("da-DK");
		theDay = DateTime.Parse(day+"-"+month+"-"+year, culture);

		// The first day is set but not announced; the first OnNewDay fires with the second day.
		yield return 0;

		do
		{
			day++;
			daysPlayed++;
			// The day resets to 1 once it passes the month's length, so every day of each
			// month is produced (a 31-day month shows days 1 to 31).
			if (day > DaysInMonth(month))
			{
				day = 1;
				month++;
				// The month wraps to January and the year advances once month passes 12.
				if (month > 12)
				{
					month = 1;
					year++;

					// Month lengths are refreshed on each year change so that February follows
					// leap years.
					RecalcDaysInMonth();
				}
			}

			theDay = DateTime.Parse(day + "-" + month + "-" + year, culture);
			if(OnNewDay != null)
				OnNewDay.Invoke(theDay);


			yield return new WaitForSeconds(secondsToADay);
		} while (Application.isPlaying);
	}

	public void FixedUpdate()
	{
	}

	public void SetStartTime(DateTime utcTime)
	{
		Debug.Log("SetStartTime: time=" + utcTime + ", Time.time=" + Time.time);
		startUtcTime = utcTime;
		currentGameUtcTime = utcTime;

		isTimeSet = true;
	}
	
	#region Days in month
	/// <summary>
	/// Takes a 1-based month, 1 to 12; any other value throws IndexOutOfRangeException.
	/// </summary>
	private int DaysInMonth(int monthNumber)
	{
		return daysInMonth[monthNumber - 1];
	}

	private void RecalcDaysInMonth()
	{
		for (int i = 1; i <= daysInMonth.Length; i++)
		{
			int days = System.DateTime.DaysInMonth(year, i);
			daysInMonth[i - 1] = days;
		}
	}
	#endregion

	public void CallbackInDays(int days, Action callback)
	{
		StartCoroutine(CallbackInDaysCoroutine(days, callback));
	}

	/// <summary>
	/// Waits until daysPlayed reaches daysPlayed + days, so the callback runs on the target day,
	/// checked every secondsToADay/24 seconds (1.25 s at 30).
	/// </summary>
	private IEnumerator CallbackInDaysCoroutine(int days, Action callback)
	{
		int finalDay = daysPlayed + days;

		while (daysPlayed < finalDay)
		{
			yield return new WaitForSeconds(secondsToADay / 24);
		}

		callback();
	}
}
