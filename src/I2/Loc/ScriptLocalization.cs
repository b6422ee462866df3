/*
 * Looks up a term's translated text through LocalizationManager; the two shorter overloads supply
 * defaults (the current right-to-left setting and a zero line length) and forward to the full one.
 */
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get ( string Term )
		{
			return Get (Term, LocalizationManager.IsRight2Left, 0);
		}
		public static string Get ( string Term, bool FixForRTL )
		{
			return Get (Term, FixForRTL, 0);
		}
		public static string Get ( string Term, bool FixForRTL , int maxLineLengthForRTL )
		{
			return LocalizationManager.GetTermTranslation (Term, FixForRTL, maxLineLengthForRTL);
		}
	}
}
