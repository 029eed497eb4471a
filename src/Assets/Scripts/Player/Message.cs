/// <summary>
/// A chat message
/// </summary>
public class Message
{
    /// <summary>
    /// Sender kind of a message, kept beside its text.
    /// </summary>
    public enum MESSAGETYPE
    {
        PLAYER,
        INFO
    }

    public string text;
    public MESSAGETYPE messageType;
}
