/// <summary>
/// Game keys are used while saving our game data on device. 
/// For example, in PlayerPrefs a user defined key is used for accessing our game data. 
/// Always prepend game name with each key
/// </summary>
public class GameKeys
{
	private const string GameID = "SS2GA.";

	/// <summary>
	/// The key becomes "SS2GA.HAS_LOCAL_MODIFICATIONS", which keeps it apart from other games'
	/// stored keys.
	/// </summary>
	public const string HAS_LOCAL_MODIFICATIONS = GameID + "HAS_LOCAL_MODIFICATIONS";
	//Game version
	public const string GAME_VERSION = "0.1.70";	
}
