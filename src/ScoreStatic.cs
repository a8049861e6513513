/// <summary>
/// The shared score counter that every limb's Game reads and adds to.
/// </summary>
public class ScoreStatic
{
    public static ScoreStatic score = new ScoreStatic();

    public int scoreInt;
    public int perelom;
    public int ushib;
    public bool wasKicked;
    public bool isEnded;
}
