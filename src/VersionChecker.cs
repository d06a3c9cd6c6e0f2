using System;
using UnityEngine;
using UnityEngine.Events;

/**
 * This simple controller compares the build version against the given minimum and latest versions
 **/
public class VersionChecker {

	static string _logClass;

	/// <summary>
	/// Exactly one callback fires. Below min fails, from min up to below latest asks to upgrade,
	/// and at or above latest succeeds.
	/// </summary>
	public static void GuessFriendsVersionCheck(Version minVersion, Version latestVersion, UnityAction OnSuccess, UnityAction OnUpgrade, UnityAction OnFailure) {
		_logClass = "VersionChecker";

		// Application.version must parse as System.Version, with two to four numeric parts, or
		// this throws.
		Version thisBuildVersion = new Version(Application.version);

		// check version
		int minVCompare = thisBuildVersion.CompareTo(minVersion);
		// Missing parts rank lower, so 1.2 compares below 1.2.0, and any version compares above
		// null.
		int latestVCompare = thisBuildVersion.CompareTo(latestVersion);

		MonoSingleton<Logger>.Instance.Log(_logClass, "GuessFriendsVersionCheck# thisBuildVersion: " + thisBuildVersion);
		MonoSingleton<Logger>.Instance.Log(_logClass, "GuessFriendsVersionCheck# minVCompare < 0: " + (minVCompare < 0));

		// if less than minCompatible version
		if (minVCompare < 0) {
			OnFailure.Invoke();
		} else if (minVCompare >= 0 && latestVCompare < 0) {
			OnUpgrade.Invoke();
		} else if (latestVCompare >= 0) {
			OnSuccess.Invoke();
		}
	}
}
