/*
 * Read-only strings that hold the app's bundle identifier, version and build.
 */
using UnityEngine;

public static class CurrentBundleVersion {

	public static readonly string bundleId = "com.calterex.fancycakes";
	public static readonly string version = "2.8";
	public static readonly string build = "1.1.6";

}
