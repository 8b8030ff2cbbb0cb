/*
 * Mutes or restores all audio through the global listener volume.
 */
using UnityEngine;

namespace Obdatec{
	public static class Sound {
		public static void SoundMute () {
			AudioListener.volume = 0;
		}
		public static void SoundOpen () {
			AudioListener.volume = 1;
		}
	}
}
