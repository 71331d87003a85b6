/// <summary>
/// A Facebook friend: the stage ID reached, as a string, and the picture URL.
/// </summary>
public class FacebookUser
{
    public string score;
    public string imageUrl;
}
