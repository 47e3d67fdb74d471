/// <summary>
/// The sounds that SoundEffect.Play plays by name.
/// </summary>
public enum Sound
{
    click, bamboo, circle, greendragon, reddragon, whitedragon, badtile, character, season, wind, sleeping
}
