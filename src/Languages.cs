/// <summary>
/// Game languages: Portuguese, English and Spanish, plus a None value.
/// </summary>
public enum Languages
{
    None,
    Portuguese,
    English,
    Spanish
}
