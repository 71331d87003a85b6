/// <summary>
/// A promotion stopwatch of the given length in minutes. Each one keeps its start date in
/// PlayerPrefs under its own LAST_DATE_KEY.
/// </summary>
public class StopwatchController
{
    public string LAST_DATE_KEY;
    public float time;

    public StopwatchController(float time)
    {
        this.time = time;
    }
}
