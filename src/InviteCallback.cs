/// <summary>
/// Holds a request string and a "to" string array, with no behaviour.
/// </summary>
public class InviteCallback {

	public string request;

	public string[] to;
}
