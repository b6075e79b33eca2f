/*
 * Test component that plays two Master Audio sound groups at a given transform and keeps each play
 * result so the sound can be stopped later. Each play first stops its slot's previous sound, so at
 * most one variation per slot is tracked.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Elnetec {
	
	public class SoundTestManager : MonoBehaviour {
		
		[SoundGroup]
		public string SoundGroup1;
		
		[SoundGroup]
		public string SoundGroup2;

		public Transform SoundPosition;
		
		private PlaySoundResult soundResult1;
		private PlaySoundResult soundResult2;
		
		public void PlaySoundGroup1 () {
			
			StopSoundGroup1 ();
			
			soundResult1 = SoundGroup1.PlaySoundGroup3DAndRemember (SoundPosition);
			Debug.Log ("(1) Playing: " + soundResult1);
			// The result or its variation may be null, so both are checked before the audio source
			// is logged.
			if (soundResult1 != null && soundResult1.ActingVariation != null) {
				Debug.Log ("(1) Audio: " + soundResult1.ActingVariation.VarAudio);
			}
		}
		
		public void PlaySoundGroup2 () {
			
			StopSoundGroup2 ();
			
			soundResult2 = SoundGroup2.PlaySoundGroup3DAndRemember (SoundPosition);
			Debug.Log ("(2) Playing: " + soundResult2);
			if (soundResult2 != null && soundResult2.ActingVariation != null) {
				Debug.Log ("(2) Audio: " + soundResult2.ActingVariation.VarAudio);
			}
		}
		
		public void StopSoundGroup1 () {
			
			if (soundResult1 != null && soundResult1.ActingVariation != null) {
				// The audio source is passed as the log context so the console entry points to it.
				Debug.Log ("(1) Stopping: " + soundResult1.ActingVariation.VarAudio, soundResult1.ActingVariation.VarAudio);
				soundResult1.ActingVariation.Stop ();
			}
			
			// Cleared even when nothing was stopped, so a repeated stop does nothing.
			soundResult1 = null;
		}
		
		public void StopSoundGroup2 () {
			
			if (soundResult2 != null && soundResult2.ActingVariation != null) {
				Debug.Log ("(2) Stopping: " + soundResult2.ActingVariation.VarAudio, soundResult2.ActingVariation.VarAudio);
				soundResult2.ActingVariation.Stop ();
			}
			
			soundResult2 = null;
		}
	}
}
