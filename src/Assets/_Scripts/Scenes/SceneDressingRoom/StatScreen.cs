/*
 * Drives a status monitor with four stat slots, whose sprites are set by index, and a wipe from
 * one screen sprite to another behind a moving scanline. Clear and SwitchScreen choose the from
 * and to sprites and start the wipe. Update then lowers both clip rects each frame until the
 * target's y drops below 0.001, and SwitchCompleteHandler resets the stats. ID is marked ready
 * only when the wipe was started by SwitchScreen.
 */
using UnityEngine;

class StatScreen : MonoBehaviour
{
	public const string STAT_ID   = "ID",
			      	    STAT_GUN  = "Gun",
				  		STAT_SUIT = "Suit",
				  		STAT_PANTS = "Pants";

	/// <summary>
	/// These values are sprite indices passed to SetSprite, not flags.
	/// </summary>
	public const int READY = 0,
				       NOT_READY = 4;

	const float SCANLINE_START = 12f,
				SCANLINE_END   = -3.6f,
				SWITCH_SPEED   = 0.01f;

	tk2dClippedSprite from, to;
	bool _clear;
	
	tk2dClippedSprite _fariborzScreen;
	tk2dClippedSprite _emptyScreen;
	tk2dClippedSprite _bakhtakooScreen;
	Transform _scanline;
	bool _switching;

	void Start()
	{
        _bakhtakooScreen = Identity.GetObject<tk2dClippedSprite>("BakhtakooStat");
        _fariborzScreen = Identity.GetObject<tk2dClippedSprite>("FariborzStat");
        _emptyScreen = Identity.GetObject<tk2dClippedSprite>("EmptyStat");
		_scanline     = Identity.GetObject<Transform>("ScanlineStats", true);
	}

	void Update()
	{
		if (_switching)
		{
			Rect r = from.ClipRect;
			// Steps are per frame, so the wipe's duration depends on the frame rate.
			r.y -= SWITCH_SPEED;
			from.ClipRect = r;

			r = to.ClipRect;
			r.y -= SWITCH_SPEED;
			to.ClipRect = r;

			// The scanline keeps pace with the clip: each frame it moves (12 + 3.6) × 0.01 = 0.156
			// units, so 100 frames cover the full 15.6 span.
			_scanline.Translate(0f, -(SCANLINE_START - SCANLINE_END) * SWITCH_SPEED, 0f);
			
			// A threshold is used because repeated 0.01 float steps rarely land exactly on 0.
			if (to.ClipRect.y < 0.001f)
				SwitchCompleteHandler();
		}
	}
		
	void SwitchCompleteHandler()
	{
		_switching = false;
		_scanline.gameObject.SetActive(false);
		
		if (_clear)
			SetStat(STAT_ID, NOT_READY);
		else
			SetStat(STAT_ID, READY);
		
		SetStat(STAT_GUN, NOT_READY);
		SetStat(STAT_PANTS, NOT_READY);
		SetStat(STAT_SUIT, NOT_READY);
	}

	public void SetStat(string statName, int newStat)
	{
		// Stat objects are named "Stats" plus the stat name, for example "StatsGun"; a missing one
		// is skipped without error.
		Transform _stat = Identity.GetObject<Transform>("Stats" + statName);
		if (!_stat)
			return;
		
		_stat.GetComponent<tk2dSprite>().SetSprite(newStat);
	}

	public void Clear()
	{
		// With _clear set, the end of the wipe leaves ID not ready as well.
		_clear = true;

		_scanline.localPosition = new Vector3(_scanline.localPosition.x, SCANLINE_START, _scanline.localPosition.z);
		
		SetStat(STAT_ID, NOT_READY);
		SetStat(STAT_GUN, NOT_READY);
		SetStat(STAT_PANTS, NOT_READY);
		SetStat(STAT_SUIT, NOT_READY);
		
		from = _fariborzScreen;
		to = _emptyScreen;
		
		_switching = true;
		_scanline.gameObject.SetActive(true);
	}
	
	public void SwitchScreen()
	{
		_clear = false;
		_scanline.localPosition = new Vector3(_scanline.localPosition.x, SCANLINE_START, _scanline.localPosition.z);
		
		from = _emptyScreen;
		to = _bakhtakooScreen;
		
		_switching = true;
		_scanline.gameObject.SetActive(true);
	}
}
