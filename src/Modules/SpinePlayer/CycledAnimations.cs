/*
 * Switches between several Spine skeletons, one per PlayerAnimationSlot, so that a named cycle
 * plays on whichever slot has it. Each set maps the AnimationDef's cycle names to that slot's clip
 * names. A reverse index lists, for each cycle, the sets that contain it. Before every play,
 * PrepareSet hides the set shown last and picks the requested or current set. If that set lacks
 * the cycle, it falls back to the first set that has it, and records that set in _auto. It then
 * shows the chosen set, so after a play only one set's GameObject is active.
 */
using System.Collections.Generic;
using UnityEngine;

class CycledAnimations {
	private string _curClip = string.Empty;
    /// <summary>
    /// Name of the fallback set in use when the current or requested set lacked the last cycle;
    /// null when that set had it.
    /// </summary>
    private string _auto;
	private AnimationSetData _activeSet;
	private SkeletonAnimation _activeSkeleton;
	private string[] _clips;
	private string _currentSet;
	private Dictionary<string, AnimationSetData> _sets;
	/// <summary>
	/// Maps each cycle name to the names of the sets that have it, in the order the sets were
	/// added.
	/// </summary>
	private Dictionary<string, List<string>> _reversedIndex;
	
	public CycledAnimations (AnimationDef animationDef, string initSetName = null) {
		_currentSet = initSetName;
		_clips = animationDef.animationNames;
		
		_sets = new Dictionary<string, AnimationSetData>();
		_reversedIndex = new Dictionary<string, List<string>>();
	}

	public static CycledAnimations CreateController(GameObject from) {
		return CreateController (
			from.GetComponent<AnimationDef>(),
			from.GetComponentsInChildren<PlayerAnimationSlot>(),
			from.transform
		);		
	}

	/// <summary>
	/// The constructor gets null as the initial set, so the first slot added becomes the current
	/// set.
	/// </summary>
	public static CycledAnimations CreateController(AnimationDef def, PlayerAnimationSlot[] slots, Transform parent) {
		CycledAnimations controller = new CycledAnimations(def, null);

		foreach(PlayerAnimationSlot slot in slots) {
			slot.CreateGameObject(parent);
			controller.AddSet(slot);
		}

		return controller;
	}
	
	public string CurrentClip {
		get {
			return _curClip;
		}
	}
	
	public void ChangeSet(string name) {
		// Relies on an earlier SetCycle or QueueCycle, because _activeSet is assigned only in
		// PrepareSet. It then loops Idle, so Idle must exist in the new set or in some set in the
		// reverse index.
		_activeSet.gameObject.SetActive(false);
		_currentSet = name;
		SetCycle("Idle", true);
	}

	public AnimationCallbackPromise SetCycle(string cycleId, bool loop = false, string setId = null) {
		AnimationSetData set = PrepareSet (setId, cycleId);

		// Plays on track 0 of the set just prepared, replacing whatever is on that track.
		Spine.TrackEntry entry = set.gameObject.GetComponent<SkeletonAnimation> ().state.SetAnimation (0,
			set.GetClip (cycleId), 
			loop);

		_curClip = cycleId;

		return new AnimationCallbackPromise (entry);
	}

	public AnimationCallbackPromise QueueCycle(string cycleId, bool loop, string setId = null) {
		PrepareSet (setId, cycleId);

		// Appends to track 0 of the newly prepared skeleton with zero delay. Looping cycles return
		// null, so no callbacks can be chained on them.
		Spine.TrackEntry entry = CurrentSkeleton.gameObject.GetComponent<SkeletonAnimation> ().state.AddAnimation (
			0, 
			_activeSet.GetClip(cycleId), 
			loop, 
			0.0f
		);

		_curClip = cycleId;

		if (loop)
			return null;

		return new AnimationCallbackPromise (entry);
	}
	
	public void Clear() {       
		// Clears track 0 of the fallback set if one is in use, and of the current set otherwise.
		_sets[_auto ?? _currentSet].gameObject.GetComponent<SkeletonAnimation>().state.ClearTrack(0);       
	}
	
	public void AddSet(PlayerAnimationSlot slotData) {
		if(_currentSet == null)
			_currentSet = slotData.name;
		
		AnimationSetData set = new AnimationSetData ();
		set.init (slotData.gameObject);
		// Every set starts hidden; PrepareSet shows one at play time.
		set.gameObject.SetActive (false);
		
		// Only AnimationDef names that the slot has are mapped. Example: with names Idle and Walk,
		// a slot that has only Idle gets one mapping, and its name is added under Idle in the
		// reverse index.
		foreach(string clipName in _clips) {
			if(slotData.HasAnimation(clipName)) {
				set.AddMapping(clipName, slotData.GetSkinClip(clipName));
				AddToReversedIndex(clipName, slotData.name);
			}
		}
		
		_sets[slotData.name] = set;
	}
	
	public SkeletonAnimation CurrentSkeleton {
		get {
			return _activeSkeleton;
		}
	}
	
	private AnimationSetData PrepareSet(string setId, string cycle) {
		// Hides the set shown by the previous call: the fallback set if one was used, otherwise
		// the current set.
		if (_auto != null) {
			GetSet (_auto).gameObject.SetActive (false);
		} else {
			if(_currentSet != null) {
				GetSet (_currentSet).gameObject.SetActive (false);
			}
		}
		
		if(setId == null)
			setId = _currentSet;

        // Example: current set A lacks Jump, and sets B and C have it, added in that order. _auto
        // becomes B and B is shown. The next call whose set has its cycle resets _auto to null. If
        // no set has the cycle, the index lookup throws.
        if (!GetSet(setId).HasClip(cycle))
        {
            _auto = GetFirstSetNameForClip(cycle);
            setId = _auto;
        }
        else
        {
            _auto = null;
        }

        _activeSet = GetSet(setId);

        _activeSet.gameObject.SetActive( true );
        _activeSkeleton = _activeSet.gameObject.GetComponent<SkeletonAnimation>();
		
		return _activeSet;
	}

	private string GetFirstSetNameForClip(string clip) {
		// Returns the earliest added set among those that have the clip.
		return _reversedIndex[clip][0];
	}

	private AnimationSetData GetSet(string setId) {
		return _sets [setId];
	}
	
	private void AddToReversedIndex(string clip, string setName) {
		if(!_reversedIndex.ContainsKey(clip))
			_reversedIndex[clip] = new List<string>();
		
		_reversedIndex[clip].Add(setName);
	}
}
