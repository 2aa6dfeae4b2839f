/*
 * Runs a daily video-reward cycle kept in PlayerPrefs: "bonusday" holds the earliest time of the
 * next claim, and each day's key set to 1 marks that day as claimed. Every LateUpdate counts down
 * to that time on the timer text, and once it has passed and an ad is ready, it enables the video
 * button and opens the bonus panel once. A successful video adds the current day's GoldAmount to
 * "Gold", moves "bonusday" 24 hours ahead, marks the day claimed and then selects the next
 * unclaimed day.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class DailyBonus : MonoBehaviour 
{
	[SerializeField]
	GameObject _dailyBonus;
	[SerializeField]
	GameObject _buttonDailyBonus;
	[SerializeField]
	Text _timeText;
	[SerializeField]
	Button _watchVideoButton;
	[SerializeField]
	List<DailyModel> _days;

	DailyModel _currentDayBonus;
	DateTime _nextTime;
	bool _showedDailyOnce;

	void Start()
    {
		// Runs before the saved time is read. Marks every claimed day as used and picks the first
		// unclaimed day, or none, as the current reward.
		GetCurrentDailyBonusModel();
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("bonusday")))
		{
			// On first run the claim time is set to now, so the bonus is available at once.
			PlayerPrefs.SetString("bonusday", System.DateTime.Now.ToString(CultureInfo.InvariantCulture));
		}
		// Writing and parsing both use the invariant culture, so the stored text reads back the
		// same on any device locale.
		_nextTime = System.DateTime.Parse(PlayerPrefs.GetString("bonusday"), CultureInfo.InvariantCulture);
		if (UnityAds.Instance != null)
		{
			_watchVideoButton.gameObject.SetActive(UnityAds.Instance.IsAdReady());
			_watchVideoButton.interactable = UnityAds.Instance.IsAdReady();
		}
	}

	void LateUpdate()
    {
		CheckDailyBonus();
		if (_dailyBonus.activeInHierarchy && UnityAds.Instance != null)
		{
			_watchVideoButton.gameObject.SetActive(UnityAds.Instance.IsAdReady());
		}
	}


	void GetCurrentDailyBonusModel()
	{
		_currentDayBonus = null;
		for (int i = 0; i < _days.Count; i++)
		{
			if (PlayerPrefs.GetInt("day" + (i + 1)) != 1)
			{
				_days[i].SetUsed(false, "day" + (i + 1));
				_currentDayBonus = _days[i];
				break;
			}
			else
			{
				_days[i].SetUsed(true, "day" + (i + 1));
			}
		}
		if (_currentDayBonus == null)
		{
			_buttonDailyBonus.SetActive(false);
		}
		// This looks up the last day by its Name key; once that day is claimed, the button and
		// timer stay hidden.
		if (PlayerPrefs.GetInt(_days[_days.Count - 1].Name) == 1)
		{
			Debug.Log("Finished Daily Bonus - " + _days[_days.Count - 1].Name);
			_buttonDailyBonus.SetActive(false);
			_timeText.gameObject.SetActive(false);
		}
		
	}


	void CheckDailyBonus()
	{
		if (System.DateTime.Now < _nextTime)
		{
			System.TimeSpan diff = _nextTime.Subtract(System.DateTime.Now);
			// The remaining span becomes a DateTime from its ticks so it can be formatted; with 5
			// h 30 min left, the text reads 05:30:00.
			if (diff.Days > 0)
				_timeText.text = new DateTime(diff.Ticks).ToString("dd:HH:mm:ss");
			else
				_timeText.text = new DateTime(diff.Ticks).ToString("HH:mm:ss");
			_watchVideoButton.interactable = false;
		}
		else if (System.DateTime.Now.Date >= _nextTime.Date)
		{
			_timeText.text = "Get Bonus Now!";
			// This flag lets the panel open by itself at most once per cycle; RewardCallback
			// clears it.
			if (!_showedDailyOnce && UnityAds.Instance && UnityAds.Instance.IsAdReady())
			{
				_watchVideoButton.interactable = true;
				_showedDailyOnce = true;
				if (_currentDayBonus != null && !_dailyBonus.activeInHierarchy)
				{
					ShowHideDailyBonus();
				}
			}
		}
		
	}

	public void ShowHideDailyBonus()
	{
		_dailyBonus.SetActive(!_dailyBonus.activeInHierarchy);
		if (UnityAds.Instance != null)
		{
			_watchVideoButton.gameObject.SetActive(UnityAds.Instance.IsAdReady());
		}
		
	}

	public void WatchVideo()
	{
		if (_currentDayBonus != null)
		{
			UnityAds.Instance.ShowVideo(RewardCallback);
		}
	}

	public void RewardCallback(bool result)
	{
		Debug.Log("callback ads DailyBonus");
		if (result)
		{
			Debug.Log("TRUE");
			PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + _currentDayBonus.GoldAmount);

			_watchVideoButton.interactable = false;
			// The next claim is 24 hours after this one, so a claim at 20:00 unlocks again at
			// 20:00 the next day.
			PlayerPrefs.SetString("bonusday", System.DateTime.Now.AddHours(24).ToString(CultureInfo.InvariantCulture));
			_nextTime = System.DateTime.Parse(PlayerPrefs.GetString("bonusday"), CultureInfo.InvariantCulture);
			PlayerPrefs.SetInt(_currentDayBonus.Name, 1);
			_currentDayBonus.SetUsed(true, _currentDayBonus.Name);
			_showedDailyOnce = false;

			GetCurrentDailyBonusModel();
		}
		else
		{
			Debug.Log("FALSE");
		}
	}

}
