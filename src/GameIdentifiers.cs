/// <summary>
/// 	Game key or id details uniquely defines the game you published on Gaming Platform.
/// </summary>
public class GameIdentifiers
{
	// it is used at the time of activation of plugin.	
	public const string RG_GoogleGameKey = "YOUR_GOOGLE_GAME_KEY";
	/// <summary>
	/// Each store has a key and SHA pair. Fill in both values of a pair together.
	/// </summary>
	public const string RG_GoogleGameSHA = "YOUR_GOOGLE_GAME_SHA";
	
	/// <summary>
	/// These are constants, so their values are compiled into every assembly that uses them. After
	/// a change, rebuild those assemblies.
	/// </summary>
	public const string RG_iOSGameKey = "YOUR_IOS_GAME_KEY";
	public const string RG_iOSGameSHA = "YOUR_IOS_GAME_SHA";
	
	public const string RG_AmazonGameKey = "YOUR_AMAZON_GAME_KEY";
	public const string RG_AmazonGameSHA = "YOUR_AMAZON_GAME_SHA";

	//Put blank if you do not want to connect your publisher account (Rateus, Likeus, Social share...)
	public const string PB_GameAppID = "YOUR_APP_ID";
	/// <summary>
	/// The app ID and secret key go together for the publisher-account features named above.
	/// </summary>
	public const string PB_GameSecretKey = "YOUR_SECRET_KEY";
	
	// Facebook and google key(used to integrate google and facebook in game)
	public const string FacebookKey = "";
	public const string GoogleKey = "";
	
	//============ Used by RGPlugins ================
	public const string IOS_Rateus_Url = "https://shadowstrike.studio.example/shadowstrike/rateus_ios.php";
	/// <summary>
	/// There is one rate-us endpoint per store. Keep it matched to the same store's key pair.
	/// </summary>
	public const string Android_Rateus_Url = "https://shadowstrike.studio.example/shadowstrike/rateus_android.php";
	public const string Amazon_Rateus_Url = "https://shadowstrike.studio.example/shadowstrike/rateus_amazon.php";

	public const string Facebook_Likeus_Url = "https://shadowstrike.studio.example/shadowstrike/fb_like.php";
	
	public const string Twitter_Url = "https://shadowstrike.studio.example/shadowstrike/twitter.php";
	public const string Youtube_Url = "https://shadowstrike.studio.example/shadowstrike/youtube_video.php";
	//========================================
	public const string RateUs = "Rate";
	public const string LikeUs = "FacebookLike";

	public const string DummyProfile = "eJztV1lP20AQ/i95jlBsSqB5CykFhNNGCZeEomhrT+NV1rvu7hpqofz3zh7xEcohHgpSkfLg+eb6Zjw7Wd93skV+mw+1hizXl4R1Br0uYgWPBWMQa0hOuQaEw16w8zno9/fDrvO5pLEWspwIyrXybhNGSpBHHOSy7Ax2a2imRbyCZKOxxhALLrLyIl9KkkBnYLhoCvKUJ/C7MwgsD6eM4NZwaEJngHE6R5sYi3ARdCwz4AnlSx91Zax4wdja6GIiJSZ4LGP4MGP4IONoEwMzhs9mTEBpKcrHc76oyi91lBfVqVIKLPGqL0ST16Wd+TAvytnW2ZiVgZ2Dy8mY6DgdkxWazSKctQIOcRR2cBiOfhU0zyE5GV5CSmNm++QfHZdbSBcpXaaGyEWTJMqTVuoKPk8lED0lGnV25HzA67wp+eoRGJceOi9zJLC3rnlFT/Ji4u7f0frUoHUFJBccD9/Nfcc9uyzZchEsuJAZnue/JHSmnpcyJQ0Zq8Ubw3L7N19XBb3WfVw6T1dHsO62SceEc8HfP/Fwm7g0q02/f+IH28QzqhRl8P6ZB/31vJ76EY58kZEfzERw6+X7HYfEHxN3HN5+ebz9opj7xnysiY818f+sCTvyrR2BY49yoazs304XoYJrf1K31cHT6t7T6r1n3Pd2n9E32WFF7gr9jWSw2XcOca/HPZu9EhGlrZSMzSsT3O0RA3tgCqpg2m8d67e5HdaXwOvJMHPJscwp4SuX2Lic8p+Ea1meUfw2SJpbqIEcQ6bwus+AW/GrLmCmiXZtm8IdkcmokBJ4fXu8IuitDY1jSblXx6jfD3s99JpIyGiRWTw2fv2Dg7Bn+OCnSW0doHEVLaIZ1Zt+mRZcqOovwre52bEryh80zWkOhVIOc5n0iBVKVzfpXoWft67XPtpEiqUEpSKqtJ3EtlU7FgK2AZEQ+ckQV3hDjpxc87IaY9Wm6xw8PBJZjr2oBsIchrkdKRKv1KEolqm20B8S4peE";



}
