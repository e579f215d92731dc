// Stand-in for Unity's audio mixer: snapshots by name and the snapshot last transitioned to; no sound.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object { }

	public class AudioMixer : Object
	{
		Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();
		public AudioMixerSnapshot currentSnapshot { get; private set; }

		public AudioMixerSnapshot FindSnapshot(string snapshotName)
		{
			AudioMixerSnapshot s;
			if (!snapshots.TryGetValue(snapshotName, out s)) snapshots[snapshotName] = s = new AudioMixerSnapshot { name = snapshotName };
			return s;
		}

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
			currentSnapshot = snapshots[0];
		}
	}
}
