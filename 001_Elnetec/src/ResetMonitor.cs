/*
 * On start and on every pause or resume, reads a PlayerPrefs flag. When the flag equals 1, it
 * wipes all players' progress and loads the Intro scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Elnetec {
	
	public class ResetMonitor : MonoBehaviour {

		public string ResetGameKey = "reset_game";

		void Start () {
			CheckReset ();
		}

		void OnApplicationPause (bool paused) {
			CheckReset ();
		}

		public void CheckReset () {
			int reset = PlayerPrefs.GetInt (ResetGameKey, 0);
			if (reset == 1) {
				ResetGame ();
			}
		}

		public static void ResetGame () {
			GameState.ResetProgressOfAllPlayers ();
			SceneManager.LoadScene ("Intro");
		}
	}
}
