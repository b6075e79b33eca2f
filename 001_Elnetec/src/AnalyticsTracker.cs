namespace Elnetec {
using UnityEngine;

#if UNITY_ANALYTICS
using UnityEngine.Analytics;
#endif

#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

using System.Collections;
using System.Collections.Generic;

using System;
using System.Text;
using UnityEngine.SceneManagement;

#pragma warning disable CS1998 // Async method lacks 'await' operators and will run synchronously
#pragma warning disable CS4014

public class AnalyticsTracker : MonoBehaviour {

  public bool DebugOutput;
  public bool DisableTrackingInEditor = true;

  public bool DisableAutoSceneTracking; //! Will disable automatically tracking loaded scenes
  public string[] SceneAutoLogDiscard;  //! Will skip adding specific scene names to automatic tracking

  public string ScreenNameLogPrefix = string.Empty;
  public static string ScreenNameLogPrefixStatic = string.Empty;

  public static AnalyticsTracker Tracker;

  public static string CurrentMap = string.Empty;
  public static bool FullVersionWasUnlocked = false;
  public static int NumberOfUnlockedSegments = 0;
  public static int NumberOfUnlockedCrossings = 0;
  public static int NumberOfResidentialHouses = 0;
  public static int NumberOfInstitutionalHouses = 0;
  public static int NumberOfParks = 0;

  private void Awake() {
    DontDestroyOnLoad(gameObject);

    if (Tracker == null) {
      Tracker = this;
      ScreenNameLogPrefixStatic = ScreenNameLogPrefix;
    } else {
      Debug.LogWarning("Two AnalyticsTrackers, this is not supported! Destroying second one");

      if (!DisableAutoSceneTracking)
        SceneManager.sceneLoaded -= LevelWasLoaded;

      Destroy(gameObject);
    }
  }

  private void Start() {
    if (!DisableAutoSceneTracking)
      SceneManager.sceneLoaded += LevelWasLoaded;
  }

  public static void TrackUserTypeProperty() {
  }

  private static string CurrentlyTrackedLevel = string.Empty;

  private void LevelWasLoaded(Scene scene, LoadSceneMode mode) {
    if (Array.IndexOf(SceneAutoLogDiscard, scene.name) == -1) {
      TrackScreen(scene.name);
      Debug.Log("Tracking scene: " + scene.name);
    } else
      Debug.Log("NOT tracking scene: " + scene.name);
  }

  public static void TrackEvent(string customEventName) {
    TrackEvent(customEventName, new Dictionary<string, object>());
  }

  private static void AddCustomAttributes(ref Dictionary<string, object> attributes) {
    if (!string.IsNullOrEmpty(CurrentMap)) {
      attributes["Current Map"] = CurrentMap;
    }

    attributes["User Type"] = GetUserType();

    attributes["Number of houses built"] = NumberOfResidentialHouses;
    attributes["Number of institutions built"] = NumberOfInstitutionalHouses;
    attributes["Number of roads built"] = NumberOfUnlockedSegments;
    attributes["Number of crossings built"] = NumberOfUnlockedCrossings;
    attributes["Number of parks built"] = NumberOfParks;
  }

  private static string GetUserType() {
    return FullVersionWasUnlocked ? "full" : "free";
  }

  public static string MakeEventFirebaseFriendly(string source) {
    StringBuilder eventName = new StringBuilder(source);
    eventName.Replace(" ", "_");
    eventName.Replace("-", "_");
    eventName.Replace(":", "_");
    return eventName.ToString();
  }

  public static void TrackEvent(string customEventName, IDictionary<string, object> eventData) {
  }

  public static void TrackAddToCart(string data) {
  }

  public static void TrackBeginCheckout() {
  }

  public static void TrackSelection(string parameterContentType, string parameterItemID) {
  }

  public static void TrackScreen(string screenName = "") {
  }

  public static void TrackTransaction(string transactionId, string name, string storeProductId, string productId, decimal price, string currency, string receipt = "", string category = "", string signature = "") {
  }
}
}
