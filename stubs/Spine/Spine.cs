// Stand-in for the Spine runtime (Spine, Spine.Unity): plain skeleton animation state; a non-looping animation
// completes a fixed short time after it is set. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public sealed class TrackEntry
    {
        public event TrackEntryDelegate Complete;
        internal void RaiseComplete() { Complete?.Invoke(this); }
    }

    public sealed class AnimationState
    {
        internal const float length = 0.5f;
        internal Spine.Unity.SkeletonAnimation owner;
        TrackEntry current;
        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry();
            current = entry;
            if (!loop)
                PlayerLoop.Schedule(length, owner, () =>
                {
                    if (current != entry) return;
                    entry.RaiseComplete();
                    Complete?.Invoke(entry);
                });
            return entry;
        }
        public void Apply(Skeleton skeleton) { }
    }

    public sealed class Attachment { }

    public sealed class Skin
    {
        public struct AttachmentKeyTuple
        {
            public string name;
        }
        public string name { get; }
        public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get; } = new Dictionary<AttachmentKeyTuple, Attachment>();
        public Skin(string name) { this.name = name; }
    }

    // The placeholder data holds any skin asked for.
    public sealed class SkeletonData
    {
        public Skin FindSkin(string skinName)
        {
            var skin = new Skin(skinName);
            skin.Attachments[new Skin.AttachmentKeyTuple { name = skinName }] = new Attachment();
            return skin;
        }
    }

    public sealed class Skeleton
    {
        Skin skin;
        public void SetSkin(Skin newSkin) { skin = newSkin; }
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    public sealed class SkeletonDataAsset
    {
        public SkeletonData GetSkeletonData(bool quiet) { return new SkeletonData(); }
    }

    public sealed class SkeletonAnimation : Behaviour
    {
        public float timeScale = 1f;
        public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
        public Skeleton skeleton = new Skeleton();
        public AnimationState state;
        public AnimationState AnimationState { get { return state; } }

        public SkeletonAnimation() { state = new AnimationState { owner = this }; }
        internal override Component Copy() { return new SkeletonAnimation(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpineSkin : Attribute
    {
        public SpineSkin(string startsWith = "", string dataField = "", bool includeNone = true) { }
    }
}
