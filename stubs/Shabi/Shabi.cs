// Stand-in for the ad service's SDK (namespace Shabi); the service is not rebuilt. Init finishes at
// once, and GetAd answers from ads.txt beside this file: an area code, an image file and a link a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Shabi {
	public class ShabiManager {
		public enum GPShabiSeverMode { RELEASE }

		static ShabiManager instance;
		bool isInitFinished;

		public static ShabiManager Instance { get { return instance ?? (instance = new ShabiManager()); } }

		internal static void Reset() { instance = null; }

		public void InitShabi(Dictionary<string, object> initParams, GPShabiSeverMode mode, Action completeCallback, Action<string> errorCallback, bool isDebugMode) {
			isInitFinished = true;
			completeCallback();
		}

		public bool IsInitFinished() { return isInitFinished; }

		// Every ad listed for the area code; the error callback when it has none.
		public void GetAd(string auid, string puid, string areaCode, Action<ShabiGetAd> completeCallback, Action<string> errorCallback) {
			string folder = Path.Combine(AppContext.BaseDirectory, "Shabi");
			List<ShabiGetAd.Ads> ads = File.ReadAllLines(Path.Combine(folder, "ads.txt"))
				.Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
				.Where(cells => cells.Length == 3 && cells[0] == areaCode)
				.Select(cells => new ShabiGetAd.Ads { appShortName = Path.GetFileNameWithoutExtension(cells[1]), image = Path.Combine(folder, cells[1]), linkUrl = cells[2] })
				.ToList();
			if (ads.Count == 0) {
				errorCallback("no ad for area " + areaCode);
			} else {
				completeCallback(new ShabiGetAd { areaTitle = areaCode, ads = ads });
			}
		}
	}

	public class ShabiGetAd {
		public class Ads {
			public string appShortName;
			public string image;
			public string linkUrl;
			public int width;
			public int height;
			public string resource;
		}

		public string areaTitle;
		public string layerCode;
		public string typeCode;
		public List<Ads> ads;
	}
}
