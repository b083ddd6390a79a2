/// <summary>
/// Holds string constants shared across the game: scene names, resource names, the progress save
/// key, and sprite names that Soil picks by colour id. Each value must match the asset or scene
/// name exactly as spelled here. In Soil, ids 1 to 4 map to the black, red, yellow and green
/// sprites, and purifier id 5 maps to the water purifier sprite.
/// </summary>
public class NAMES
{
    /// <summary>
    /// Scene names as loaded by name.
    /// </summary>
    public const string SCENE_LEVEL = "LevelScene";
    public const string SCENE_PLAY = "PlayScene";
    public const string SCENE_INTRO = "IntroScene";
    public const string SCENE_SECTION = "SectionScene";

    /// <summary>
    /// Resource names for data assets.
    /// </summary>
    public const string PREFAB_INFOSHELL_DATA = "infoshelldata";
    public const string PREFAB_GAME_SETTINGS = "gamesettings";
    public const string PREFAB_GAME_VERSION = "version";
    public const string PREFAB_APP_STORE = "store";

    /// <summary>
    /// Storage key under which user progress is saved.
    /// </summary>
    public const string KEY_USER_PROGRESS = "user_progress";

    /// <summary>
    /// Sound toggle button sprite names, used exactly as spelled.
    /// </summary>
    public const string SPRITE_NAME_BUTTON_SOUND_OFF = "button-sound-2";
    public const string SPRITE_NAME_BUTTON_SOUND_ON = "buuton-sound-1";

    /// <summary>
    /// Pump sprites for pollution sources; Soil uses the green one for ids 4 and 5.
    /// </summary>
    public const string SPRITE_DIRTY_PUMP_BLACK = "dirty-pump-black";
    public const string SPRITE_DIRTY_PUMP_RED = "dirty-pump-red";
    public const string SPRITE_DIRTY_PUMP_YELLOW = "dirty-pump-yellow";
    public const string SPRITE_DIRTY_PUMP_GREEN = "dirty-pump-green";

    /// <summary>
    /// Dirt-trail sprites for polluted tiles, chosen by polutionID 1 to 4.
    /// </summary>
    public const string SPRITE_DIRTY_BLACK = "dirty-black";
    public const string SPRITE_DIRTY_RED = "dirty-red";
    public const string SPRITE_DIRTY_YELLOW = "dirty-yellow";
    public const string SPRITE_DIRTY_GREEN = "dirty-green";

    /// <summary>
    /// Purifier sprites for ids 1 to 5, with 5 being the water purifier.
    /// </summary>
    public const string SPRITE_PURIFIER_BLACK = "purifier-black";
    public const string SPRITE_PURIFIER_RED = "purifier-red";
    public const string SPRITE_PURIFIER_YELLOW = "purifier-yellow";
    public const string SPRITE_PURIFIER_GREEN = "purifier-green";
    public const string SPRITE_PURIFIER_WATER = "purifier-water";
}
