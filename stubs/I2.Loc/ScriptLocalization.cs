// Stand-in for I2 Localization's ScriptLocalization: a term's translation in the current language.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.GetTermTranslation(Term);
        }
    }
}
