// Where the quest system keeps its user data (UserProfile stores it in PlayerPrefs).
public interface IKeyStorageInterface
{
    void SetInt(string key, int value);
    int GetInt(string key, int defaultValue);
    void SetString(string key, string value);
    string GetString(string key, string defaultValue);
    void DeleteKey(string key);
    bool HasKey(string key);
}
