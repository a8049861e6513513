using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds a copy of the score in a field, ready for JSON serialization.
/// </summary>
public class SaveToJson
{
    public int score;

    public void data(int score)
    {
        this.score = score;
    }
}

public static class Save
{
    public static int step;
    public static bool mute;

    public static int score;
    public static bool inGame;
    public static bool gameStarted = true;
    public static int[] enteredLvls;

    public static void data(int score)
    {
        Save.score = score;
    }
    /// <summary>
    /// Stores num at index i; enteredLvls must be assigned first or this throws.
    /// </summary>
    public static void data(int num, int i)
    {
        enteredLvls[i] = num;
    }
}
