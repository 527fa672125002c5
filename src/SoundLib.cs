/// <summary>
/// Music indices for LevelGenHelper.LoadMusic.
/// </summary>
public static class SoundLib
{
    public static class Music
    {
        /// <summary>The intro's music, the index IntroDropLevel loads too.</summary>
        public const int Intro = 23;
    }
}
