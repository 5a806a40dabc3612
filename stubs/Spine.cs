// Stand-in for the Spine runtime (Spine, Spine.Unity). The project has no skeleton data: every animation lasts 1 s;
// SkeletonAnimation advances its track by deltaTime x timeScale each frame.
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string name;
		public float duration = 1;
	}

	public class TrackEntry
	{
		public Animation Animation;
		public bool loop;
		public float trackTime;
		public float AnimationEnd => Animation.duration;
		public float AnimationTime => loop ? trackTime % AnimationEnd : System.Math.Min(trackTime, AnimationEnd);
	}

	public class AnimationState
	{
		internal TrackEntry current;

		/// <summary>
		/// Any name is accepted and the track index is ignored here. Spine throws when its skeleton
		/// data has no animation of that name.
		/// </summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			current = new TrackEntry { Animation = new Animation { name = animationName }, loop = loop };
			return current;
		}

		public TrackEntry GetCurrent(int trackIndex) => current;
	}

	public class Skeleton
	{
		public bool flipX;
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public string initialSkinName;
		public float timeScale = 1;
		public Spine.AnimationState AnimationState;
		public Skeleton skeleton;

		void Awake() => Initialize(false);

		public void Initialize(bool overwrite)
		{
			if (AnimationState != null && !overwrite) return;
			AnimationState = new Spine.AnimationState();
			skeleton = new Skeleton();
		}

		public void Update(float deltaTime)
		{
			if (AnimationState.current != null) AnimationState.current.trackTime += deltaTime * timeScale;
		}

		void Update() => Update(Time.deltaTime);
	}
}
