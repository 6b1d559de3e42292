namespace CALVILIO.Common
{
	/// <summary>
	/// The messages this library shows; the application sets them (POS.Common's Localize does).
	/// </summary>
	public static class Loc
	{
		public static ICommonMessages MSG { get; set; }
	}
}
