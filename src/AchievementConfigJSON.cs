/*
 * Serializable data holding an achievement's code, boundary value and game reference.
 */
using System;

[Serializable]
public class AchievementConfigJSON {
    public string achievementCode;
    public int achievementBoundary;
    public string achievementGameRef;
}
