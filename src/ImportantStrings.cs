namespace SavedData
{
    /// <summary>
    /// Tags, scene names and PlayerPrefs keys shared by the scripts.
    /// </summary>
    public static class ImportantStrings
    {
        // Tag of the star images on the level end panel.
        public const string t_Star = "Star";

        // A level's scene name; the level is read back from its last digit.
        public const string s_Level = "Level{0}";

        // PlayerPrefs keys: 1 once a level is unlocked, and the best stars for a level.
        public const string s_Unlocked = "Unlocked{0}";
        public const string s_Stars = "Stars{0}";
    }
}
