/*
 * Runs an action only when more than MinTimeDifference seconds of game time have passed since the
 * last run, or since construction.
 */
using UnityEngine;

namespace Elnetec {
	public class ThrottledAction {

		private float previousTimestamp;
		public float MinTimeDifference = 0.1f;

		public ThrottledAction (float minTimeDifference) {

			MinTimeDifference = minTimeDifference;
			previousTimestamp = Time.time;
		}

		public void DoThrottled (System.Action action) {

			if (Time.time - previousTimestamp > MinTimeDifference) {
				
				previousTimestamp = Time.time;
				action ();
			}
		}
	}
}
