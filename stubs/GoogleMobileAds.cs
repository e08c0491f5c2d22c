// Plain stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), which is not on these machines: no
// network and no ad is drawn. LoadAd marks an ad loaded at once; Show raises AdOpened and AdClosed and
// leaves it unloaded; Destroy unloads it and drops its handlers. lastShown keeps the ad unit of the last
// ad shown.
using System;

namespace GoogleMobileAds.Api {
	public class Ad {
		public static string lastShown;
		public string adUnitId;
		bool loaded;
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public Ad (string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd (AdRequest request) {
			loaded = true;
			if (AdLoaded != null) AdLoaded (this, EventArgs.Empty);
		}
		public bool IsLoaded () { return loaded; }
		public void Show () {
			loaded = false;
			lastShown = adUnitId;
			if (AdOpened != null) AdOpened (this, EventArgs.Empty);
			if (AdClosed != null) AdClosed (this, EventArgs.Empty);
		}
		public void Destroy () {
			loaded = false;
			AdLoaded = AdOpened = AdClosing = AdClosed = AdLeftApplication = null;
			AdFailedToLoad = null;
		}
	}
	public class InterstitialAd : Ad {
		public InterstitialAd (string adUnitId) : base (adUnitId) {}
	}
	public class BannerView : Ad {
		public BannerView (string adUnitId, AdSize adSize, AdPosition position) : base (adUnitId) {}
	}

	public class AdFailedToLoadEventArgs : EventArgs { public string Message; }
	public class AdSize { public static readonly AdSize Banner = new AdSize (); }
	public enum AdPosition { Top }
	public enum Gender { Male }

	public class AdRequest {
		public const string TestDeviceSimulator = "SIMULATOR";
		public class Builder {
			public Builder AddTestDevice (string deviceId) { return this; }
			public Builder AddKeyword (string keyword) { return this; }
			public Builder SetGender (Gender gender) { return this; }
			public Builder SetBirthday (DateTime birthday) { return this; }
			public Builder TagForChildDirectedTreatment (bool tagForChildDirectedTreatment) { return this; }
			public Builder AddExtra (string key, string value) { return this; }
			public AdRequest Build () { return new AdRequest (); }
		}
	}
}
