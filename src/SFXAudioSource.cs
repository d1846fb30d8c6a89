/// <summary>
/// Plays sound effects through the base Play.
/// </summary>
public class SFXAudioSource : AbstractAudioSource
{
}
