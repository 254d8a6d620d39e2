// Stand-in for Spine (spine-csharp 2.1 runtime with spine-unity): SkeletonAnimation, SkeletonDataAsset and the Spine
// classes the scripts use. The skeleton art is missing, so the data is a blank placeholder in which every slot and every
// animation asked for exists (each animation lasts 1 second); AnimationState plays its tracks in game time as 2.1 does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkeletonDataAsset : UnityEngine.Object
{
}

[RequireComponent(typeof(MeshRenderer))]
public class SkeletonAnimation : MonoBehaviour
{
    public bool loop;
    string _animationName;
    Spine.Skeleton m_Skeleton;
    Spine.AnimationState m_State;

    public Spine.Skeleton skeleton { get { Initialize(); return m_Skeleton; } }
    public Spine.AnimationState state { get { Initialize(); return m_State; } }

    void Initialize()
    {
        if (m_State != null) return;
        // This stub builds the skeleton from empty data. Unlike spine-unity, no SkeletonDataAsset
        // is read.
        m_Skeleton = new Spine.Skeleton(new Spine.SkeletonData());
        m_State = new Spine.AnimationState(m_Skeleton.Data);
    }

    public string AnimationName
    {
        get
        {
            Spine.TrackEntry Entry = state.GetCurrent(0);
            return Entry == null ? null : Entry.Animation.Name;
        }
        set
        {
            if (_animationName == value) return;
            _animationName = value;
            if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
            else state.SetAnimation(0, value, loop);
        }
    }

    public virtual void Update()
    {
        state.Update(Time.deltaTime);
        state.Apply(skeleton);
    }
}

namespace Spine
{
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; set; }
        public Animation(string Name, float Duration) { this.Name = Name; this.Duration = Duration; }
    }

    public class SkeletonData
    {
        Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string AnimationName)
        {
            if (AnimationName == null) throw new ArgumentNullException("animationName cannot be null.");
            Animation Found;
            if (!animations.TryGetValue(AnimationName, out Found)) animations[AnimationName] = Found = new Animation(AnimationName, 1f);
            return Found;
        }
    }

    public class Attachment
    {
        public string Name { get; private set; }
        public Attachment(string Name) { this.Name = Name; }
    }

    public class Slot
    {
        public float a = 1f;
        public float A { get { return a; } set { a = value; } }
        public Attachment Attachment { get; set; }
    }

    public class Skeleton
    {
        Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public SkeletonData Data { get; private set; }
        public Skeleton(SkeletonData Source) { Data = Source; }

        public Slot FindSlot(string SlotName)
        {
            if (SlotName == null) throw new ArgumentNullException("slotName cannot be null.");
            Slot Found;
            if (!slots.TryGetValue(SlotName, out Found)) slots[SlotName] = Found = new Slot();
            return Found;
        }

        public void SetAttachment(string SlotName, string AttachmentName)
        {
            // Real Spine looks the attachment up in the skeleton's skins and throws when it is
            // missing. This stub makes a new attachment for any name.
            FindSlot(SlotName).Attachment = AttachmentName == null ? null : new Attachment(AttachmentName);
        }
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        internal float delay, time, lastTime = -1f, endTime;
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public event AnimationState.CompleteDelegate Complete;
        internal void OnComplete(AnimationState State, int Index, int LoopCount) { if (Complete != null) Complete(State, Index, LoopCount); }
    }

    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public event CompleteDelegate Complete;

        SkeletonData data;
        List<TrackEntry> tracks = new List<TrackEntry>();
        float timeScale = 1f;

        public AnimationState(SkeletonData Data) { data = Data; }
        public float TimeScale { get { return timeScale; } set { timeScale = value; } }

        public void Update(float Delta)
        {
            Delta *= timeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry Current = tracks[i];
                if (Current == null) continue;
                float Time = Current.time + Delta, EndTime = Current.endTime;
                Current.time = Time;
                if (Current.Loop ? Current.lastTime % EndTime > Time % EndTime : Current.lastTime < EndTime && Time >= EndTime)
                {
                    Current.OnComplete(this, i, (int)(Time / EndTime));
                    if (Complete != null) Complete(this, i, (int)(Time / EndTime));
                    if (tracks[i] != Current) continue;
                }
                TrackEntry Next = Current.next;
                if (Next != null)
                {
                    Next.time = Current.lastTime - Next.delay;
                    if (Next.time >= 0f) tracks[i] = Next;
                }
                else if (!Current.Loop && Current.lastTime >= EndTime) ClearTrack(i);
            }
        }

        // No pose to apply: records where each track has been shown up to.
        public void Apply(Skeleton Target)
        {
            foreach (TrackEntry Current in tracks) if (Current != null) Current.lastTime = Current.time;
        }

        public void ClearTrack(int TrackIndex)
        {
            if (TrackIndex < tracks.Count) tracks[TrackIndex] = null;
        }

        public TrackEntry GetCurrent(int TrackIndex)
        {
            return TrackIndex < tracks.Count ? tracks[TrackIndex] : null;
        }

        TrackEntry NewEntry(string AnimationName, bool Loop)
        {
            Animation Found = data.FindAnimation(AnimationName);
            if (Found == null) throw new ArgumentException("Animation not found: " + AnimationName);
            TrackEntry Entry = new TrackEntry();
            Entry.Animation = Found;
            Entry.Loop = Loop;
            Entry.endTime = Found.Duration;
            return Entry;
        }

        TrackEntry ExpandToIndex(int Index)
        {
            while (tracks.Count <= Index) tracks.Add(null);
            return tracks[Index];
        }

        public TrackEntry SetAnimation(int TrackIndex, string AnimationName, bool Loop)
        {
            TrackEntry Entry = NewEntry(AnimationName, Loop);
            ExpandToIndex(TrackIndex);
            tracks[TrackIndex] = Entry;
            return Entry;
        }

        // A zero delay queues the entry after the end of the last one on the track (for a loop: its first pass).
        public TrackEntry AddAnimation(int TrackIndex, string AnimationName, bool Loop, float Delay)
        {
            TrackEntry Entry = NewEntry(AnimationName, Loop);
            TrackEntry Last = ExpandToIndex(TrackIndex);
            if (Last != null)
            {
                while (Last.next != null) Last = Last.next;
                Last.next = Entry;
            }
            else tracks[TrackIndex] = Entry;
            if (Delay <= 0f) Delay = Last != null ? Delay + Last.endTime : 0f;
            Entry.delay = Delay;
            return Entry;
        }
    }
}
