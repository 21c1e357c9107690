/// <summary>
/// Lists the app's states; Santa shares MakeAWish's value, so both names compare equal.
/// </summary>
public enum AppState
{
    AppStart,
    ARPhoto,
    Gallery,
    NonARPhoto,
    PickCameraMode,
    Instructions,
    Catalog,
    Settings,
    LanguageSelect,
    TermsOfUse,
    Credits,
    Nexo,
    NexoPreScan,
    MakeAWish,
    GuidedActivity,
    Santa = MakeAWish
}
