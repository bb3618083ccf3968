/*
 * Wraps Unity Ads and Google Mobile Ads behind one component on the main camera. Start loads a
 * rewarded video and an interstitial, then shows a login reward box once the interstitial has
 * loaded. Interstitials go through a fallback chain: a loaded interstitial, then a ready Unity ad,
 * else a new interstitial request. Rewarded ads store the reward kind and box id first, and
 * whichever network completes the view reports the reward to NetManager.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using System;
using IxsaLin;
using Localization;

namespace Beltera
{
	public class AdManager : MonoBehaviour
	{
		/// <summary>
		/// ShowAd sets these just before a rewarded ad is shown, and both reward callbacks read
		/// them, so only the latest request is rewarded.
		/// </summary>
		private AdRwardType _rewardType;
		private int _boxid;
		InterstitialAd interstitial;
		private bool rewardBasedEventHandlersSet = false;
		
		/// <summary>
		/// Searches the main camera on every access rather than caching, and is null if that camera
		/// has no AdManager.
		/// </summary>
		public static AdManager Instance {
			get { return Camera.main.GetComponent<AdManager>(); }
		}

		void showad(){
			if (interstitial.IsLoaded()) {
				interstitial.Show ();
			}
		}
		
		private void Start()
		{
			Advertisement.Initialize ("UNITY_ADS_GAME_ID", false);
			// Get singleton reward based video ad reference.
			RequestRewardVideo();

			RequestAdmob ();
			StartCoroutine(WaitAndShowBox(1f));
		}
		
		IEnumerator WaitAndShowBox(float waitTime)
		{
            yield return new WaitForSeconds(waitTime);
            // Polls once per waitTime seconds until the interstitial loads, relying on Start
            // having called RequestAdmob first.
            while (!interstitial.IsLoaded())
            {
                yield return new WaitForSeconds(waitTime);
            }
	        AudioManager.Main.PlayNewSound("Audio/coin", false, false, null);
	        string title = LanguageService.Instance.GetLocalizeString("Login Reward");
            string msg = LanguageService.Instance.GetLocalizeString("Gold: ");
            // showad is handed to the message box as its callback, so the interstitial is shown
            // only if it is still loaded when that callback runs.
            WarningWindowManager.Instance.ShowMesasgeBox(new WarningMessage(WarningMessage.MessageEnumType.BlueWarning, title, 
                msg + GameManger.Instance.LoginReward, LanguageService.Instance.GetLocalizeString("OK"), string.Empty), showad,
                null);
		}

		
		void OnEnable()
		{
		}
		
		void OnDisable()
		{
		}

		void OnDestroy()
		{
			RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
		}
		
		public void RequestAdmob ()
		{
			string key = "ADMOB_INTERSTITIAL_AD_UNIT_ID";

			// Create an interstitial.
			if (interstitial != null)
			{
				interstitial.Destroy();
			}

			interstitial = new InterstitialAd (key);
			AdRequest request = new AdRequest.Builder().Build();

			// Closing the interstitial calls HandleOnAdClosed, which requests a new one, so
			// another interstitial is loading after each show.
			interstitial.OnAdClosed += HandleOnAdClosed;

			interstitial.LoadAd(request);

		}

		public void RequestRewardVideo ()
		{
			// Get singleton reward based video ad reference.
			string key = "ADMOB_REWARDED_AD_UNIT_ID";
			RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
			
			// Create empty ad request.
			AdRequest request = new AdRequest.Builder().Build ();
			
			// Load the rewarded video ad with our request.
			rewardBasedVideo.LoadAd(request, key);
			
			// The rewarded video object is a shared singleton, so adding the handler on every
			// reload would grant the reward once per added handler; OnDestroy removes it.
			if (!rewardBasedEventHandlersSet)
			{
				rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
				rewardBasedEventHandlersSet = true;
			}
		}

		public void HandleRewardBasedVideoRewarded (object sender, Reward args)
		{
			// Only BoxDrop and AdButton grant anything; any other reward type is ignored.
			if (_rewardType == AdRwardType.BoxDrop) 
			{
				NetManager.Instance.HitAdBox (_boxid);		
			} else if (_rewardType == AdRwardType.AdButton) {
				NetManager.Instance.HitAdUI ();		
			} 
		}

		public void ShowAdmob()
		{
			if (interstitial != null && interstitial.IsLoaded()) {
				// Resetting CatchCount makes the next ShowAdmobCatch call show an ad.
				GameManger.Instance.CatchCount = 0;
				interstitial.Show ();
			} else if (Advertisement.IsReady ()) {
				Advertisement.Show ();
			} else {
				RequestAdmob ();
			}
		}

		public void ShowAdmobCatch()
		{	
			// Shows only on even counts, so with counts 0, 1 and 2 the first and third calls show
			// ads; the count grows either way.
			if (GameManger.Instance.CatchCount % 2 == 0) {
				if (interstitial != null && interstitial.IsLoaded()) {
					interstitial.Show ();
				} else if (Advertisement.IsReady ()) {
					Advertisement.Show ();
				} else {
					RequestAdmob ();
				}	
			}
			GameManger.Instance.CatchCount += 1;
		}

		public void ShowAdmobFight()
		{	
			if (GameManger.Instance.FightCount % 2 == 0) {
				if (interstitial != null && interstitial.IsLoaded()) {
					interstitial.Show ();
				} else if (Advertisement.IsReady ()) {
					Advertisement.Show ();
				} else {
					RequestAdmob ();
				}
				
			}
			GameManger.Instance.FightCount += 1;
		}
		
		public void ShowAd(AdRwardType ad, int boxid)
		{		
			_rewardType = ad;
			_boxid = boxid;
		
			RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
			// Unity's rewardedVideo placement is tried first, then the AdMob rewarded video; if
			// neither is ready, a reload is requested and the player is warned, with no reward.
			if (Advertisement.IsReady ("rewardedVideo")) {
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;
				
				Advertisement.Show ("rewardedVideo", options);
			}
			else if (rewardBasedVideo.IsLoaded())
			{
				rewardBasedVideo.Show();
			}
			else
			{
				RequestRewardVideo();
				UIManager.Instance.ShowLabelWarning(LanguageService.Instance.GetLocalizeString("Advertisement is not ready"),default(Color));
			}
		}

		public void HandleOnAdClosed(object sender, EventArgs args)
		{
			RequestAdmob ();
		}
		
		void HandleShowResult (ShowResult result)
		{
			switch (result) {
			case ShowResult.Finished:
				UnityEngine.Debug.Log ("The ad was successfully shown.");
				// Only a finished view grants the reward; skipped and failed views are just
				// logged.
				if (_rewardType == AdRwardType.BoxDrop) {
				 	NetManager.Instance.HitAdBox (_boxid);
				} else if (_rewardType == AdRwardType.AdButton) {
					NetManager.Instance.HitAdUI ();
				} 
				break;
			case ShowResult.Skipped:
				UnityEngine.Debug.Log ("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				UnityEngine.Debug.LogError ("The ad failed to be shown.");
				break;
			
			}
		}
	}
}
