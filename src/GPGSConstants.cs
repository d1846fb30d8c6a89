/// <summary>
/// Holds ten achievement identifiers as compile-time string constants, so callers refer to each
/// achievement by a named field rather than repeating the literal. Because they are const, each
/// value is copied into calling code at compile time, so changing one requires its callers to be
/// rebuilt.
/// </summary>
public static class GPGSConstants
{
    public const string achievement_the_farmer = "ACHIEVEMENT_ID_THE_FARMER";
    public const string achievement_the_sophisticated = "ACHIEVEMENT_ID_THE_SOPHISTICATED";
    public const string achievement_the_insider = "ACHIEVEMENT_ID_THE_INSIDER";
    public const string achievement_the_survivalist = "ACHIEVEMENT_ID_THE_SURVIVALIST";
    public const string achievement_the_wild = "ACHIEVEMENT_ID_THE_WILD";
    public const string achievement_the_newlywed = "ACHIEVEMENT_ID_THE_NEWLYWED";
    public const string achievement_the_enlightened = "ACHIEVEMENT_ID_THE_ENLIGHTENED";
    public const string achievement_the_explorer = "ACHIEVEMENT_ID_THE_EXPLORER";
    public const string achievement_the_extrovert = "ACHIEVEMENT_ID_THE_EXTROVERT";
    public const string achievement_the_city_mouse = "ACHIEVEMENT_ID_THE_CITY_MOUSE";
}
