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

    /// <summary>
    /// Carries the saved score and level entries on from the last quit.
    /// </summary>
    static Save()
    {
        score = PlayerPrefs.GetInt("sv");
        enteredLvls = new int[SceneManager.sceneCountInBuildSettings - 1];
        for (int i = 0; i < enteredLvls.Length; i++)
        {
            enteredLvls[i] = PlayerPrefs.GetInt("lvl" + i);
        }
    }

    public static void data(int score)
    {
        Save.score = score;
    }
    /// <summary>
    /// Stores num at index i.
    /// </summary>
    public static void data(int num, int i)
    {
        enteredLvls[i] = num;
    }
}
