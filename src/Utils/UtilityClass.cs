namespace Utils
{
	public static class UtilityClass
	{
		/// <summary>
		/// Loads the asset at path under a Resources folder; null when there is none.
		/// </summary>
		public static UnityEngine.Object Load(string path)
		{
			return UnityEngine.Resources.Load(path);
		}
	}
}
