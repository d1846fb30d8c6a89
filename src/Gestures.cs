/// <summary>
/// Groups a four-direction swipe enum whose values run 0 to 3 in declaration order.
/// </summary>
public static class Gestures
{
    public enum Swipe
    {
        UP = 0,
        DOWN = 1,
        LEFT = 2,
        RIGHT = 3
    }
}
