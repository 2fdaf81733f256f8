/// <summary>
/// The menu or screen that the back key acts on.
/// </summary>
public enum menuState
{
    NONE,
    MAINMENU,
    CHALLENGELIST,
    CHALLENGELIST_SOCIAL,
    CHALLENGE_STORE,
    CREDITS,
    DRAG_TOP_PANEL,
    OPTIONS,
    PAUSE_BRIEF,
    PAUSE_CONTROL,
    PAUSE_MENU,
    PAUSE_SOCIAL,
    RESULT_SCREEN,
    SOCIALSCREEN,
    STORE,
    CAMERA
}
