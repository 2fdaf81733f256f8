using Lordatec.Serialization;

[JsonSerializable]
public class App_AskedForReview : BaseEvent
{
    public string ButtonPressed;
    public string TotalStarsEarned;
}
