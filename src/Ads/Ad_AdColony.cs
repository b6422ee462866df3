/*
 * Wraps the AdColony SDK as a rewarded-video provider behind IAds. Init registers one V4VC zone in
 * the videoZones dictionary, under a lower-cased key. It then passes the zone ids from that
 * dictionary to AdColony.Configure and assigns the SDK callback delegates. Showing and readiness
 * checks use AdManager.zoneId_AdColony directly rather than reading the dictionary. The V4VC
 * result callback is what reports success or failure to AdManager, and the interstitial members do
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ads
{
	public class Ad_AdColony : AdBase, IAds
	{	
		/// <summary>
		/// Keys are stored lower-cased by AddZoneToManager, so every lookup method lower-cases its
		/// key before using it.
		/// </summary>
		public Dictionary<string, ADCVideoZone> videoZones = new Dictionary<string, ADCVideoZone>();

		public Ad_AdColony ()
		{
		}

		public void Init()
		{
			adName = "AdColony";

			// Registration must come before Configure, because Configure receives the id array
			// built from this dictionary.
			AddZoneToManager("V4VCZone",AdManager.zoneId_AdColony, ADCVideoZoneType.V4VC);
			AdColony.Configure(CurrentBundleVersion.version, AdManager.gameId_AdColony, GetVideoZoneIdsAsStringArray());
			EnableEvents();
		}			

		public void AddZoneToManager(string zoneKey,string zoneId, ADCVideoZoneType videoZoneType) {
			// "V4VCZone" is stored as "v4vczone", which makes key lookups case-insensitive.
			zoneKey = zoneKey.ToLower();
			// When the key already exists, only the warning is logged and the stored entry is
			// kept.
			if (ContainsZoneKey(zoneKey)) {
				Debug.LogWarning("The ad manager overwrote the previous video zoneId: " + GetZoneIdByKey(zoneKey) + " for the video zone named " + zoneKey + " with the new video zoneId of: " + zoneId);
			} else {
				Debug.LogWarning("The ad manager has added the video zone named " + zoneKey + " with the video zoneId of: " + zoneId);
				GetVideoZonesDictionary().Add(zoneKey, new ADCVideoZone(zoneId, videoZoneType));
			}
		}

		public string[] GetVideoZoneIdsAsStringArray() {
			
			Dictionary<string, ADCVideoZone> zoneDict = GetVideoZonesDictionary();

			// The array is sized to the entry count, and its ids follow the dictionary's
			// enumeration order.
			string[] zoneIdStrArr = new string[GetVideoZonesDictionary().Count];

			int i = 0;
			foreach(KeyValuePair<string, ADCVideoZone> zone in zoneDict)
			{
				zoneIdStrArr[i] = zone.Value.zoneId;
				i++;
			}

			return zoneIdStrArr;
		}

		public bool ContainsZoneKey(string key) {
			key = key.ToLower();

			if (GetVideoZonesDictionary().ContainsKey(key)) {
				return true;
			}
			return false;
		}

		public string GetZoneIdByKey(string key) {
			key = key.ToLower();

			if (ContainsZoneKey(key)) {
				return GetVideoZonesDictionary()[key].zoneId;
			}

			// An unknown key yields an empty string rather than an exception.
			return string.Empty;
		}

		public Dictionary<string, ADCVideoZone> GetVideoZonesDictionary() {
			return videoZones;
		}		


		public void ShowVideoAds() {	
			if (GetVideoReady()) {
				AdColony.ShowV4VC (false, AdManager.zoneId_AdColony);
			}
		}

		public void ShowInterstitalAds() {	
		}

		public bool GetVideoReady() {
			return AdColony.IsV4VCAvailable (AdManager.zoneId_AdColony);
		}

		public bool GetInterstitialReady() {
			return false;
		}


		#region Event's AD Colony

		public void EnableEvents() {
			// Plain assignment replaces any delegate already set, so these handlers are the only
			// ones the SDK calls.
			AdColony.OnAdAvailabilityChange = new AdColony.AdAvailabilityChangeDelegate( this.OnAdAvailabilityChange );
			AdColony.OnVideoStarted = new AdColony.VideoStartedDelegate( this.OnVideoStarted );
			AdColony.OnVideoFinished = new AdColony.VideoFinishedDelegate( this.OnVideoFinished );
			AdColony.OnV4VCResult = new AdColony.V4VCResultDelegate( this.OnV4VCResult );
		}

		public void DisableEvents() {

		}

		void OnAdAvailabilityChange( bool aval, string zone_id )
		{		
			Log("Ad Availability = " + aval + " in zone = " + zone_id);
		}

		void OnVideoStarted()
		{
			Log("STARTED");
		}

		void OnVideoFinished( bool adShown )
		{		
			Log("FINISHED");
		}	

		/// <summary>
		/// Only the success flag decides the outcome; the reward name and amount are ignored.
		/// </summary>
		void OnV4VCResult(bool success, string  name, int amount)
		{
			if(success) {
				Log("FINISHED");
				AdManager.VideoFinished();
			}else{
				Log("FAIL");
				AdManager.VideoFail();
			}
			
		}	
		#endregion
	}
}
