/*
 * Stores which A/B test groups the player is registered in, keyed by test id, and answers lookups
 * about them. TreatABTestData replaces the whole set from a registration list. IsAbTestActive,
 * GetGroupForAbTest and GetCurrentAbTests then read that set. The single instance is published in
 * Awake and cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mit_AB;
using golf;

public class GolfABTests : MonoBehaviour
{
	protected static GolfABTests instance;
	public static GolfABTests Instance {
		get { return instance; }
	}

	private void Awake ()
	{	
		instance = this;
	}

	private void OnDestroy ()
	{
		instance = null;
	}

	protected const string CONTROL_GROUP = "default";
	public string ControlGroupName {
		get { return CONTROL_GROUP; }
	}

	// testId + group
	private Dictionary<string, string> currentAbTests = new Dictionary<string, string>();
	public void TreatABTestData (List<abtest_registration> abTestRegistrations)
	{
		// Clearing first means a null or empty list leaves no test active.
		currentAbTests.Clear ();
		if (abTestRegistrations == null) {
			return;
		}
		
		foreach (abtest_registration abTest in abTestRegistrations) {
			if (abTest != null) {
				string testId = abTest.test_id;
				string group = abTest.test_group;
				// A test id repeated in the list keeps the group of its last entry: ("t1","a")
				// then ("t1","b") stores t1 -> "b".
				if (currentAbTests.ContainsKey (testId)) {
					currentAbTests [testId] = group;		// update
				} else {
					currentAbTests.Add (testId, group);
				}
			}
		}
	}

	public bool IsAbTestActive (string testId)
	{
		if (string.IsNullOrEmpty (testId)) {
			return false;
		}
		
		if (currentAbTests.ContainsKey (testId)) {
			return true;
		}
		return false;
	}

	public string GetGroupForAbTest (string testId)
	{
		if (currentAbTests.ContainsKey (testId)) {
			return currentAbTests [testId];
		}
		// Unknown test ids give an empty string rather than null.
		return string.Empty;
	}

	public Dictionary<string, string> GetCurrentAbTests ()
	{
		if (currentAbTests == null || currentAbTests.Count <= 0) {
			return new Dictionary<string, string> ();
		}
		// Returns a new dictionary, so callers can change it without touching the stored
		// registrations.
		return new Dictionary<string, string> (currentAbTests);
	}

	[System.Diagnostics.Conditional ("UNITY_EDITOR")]
	[System.Diagnostics.Conditional ("MIT_DEBUG")]
	private static void Log (string logStr)
	{
	}
}
