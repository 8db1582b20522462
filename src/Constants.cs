/*
 * Central table of the names the game looks things up by: resource folders, bundle names and asset
 * paths, localization sheets and keys, player-prefs keys, analytics and notification names, format
 * patterns and a few tuning numbers. Nearly every member is a const string. The collections are
 * static readonly, and the only logic is GetKeyGameId and GetKeyGameSession, which tag a base name
 * with the environment read from the general settings on each call. Const values are copied into
 * calling code when it compiles, so code in another assembly sees a changed value only after it is
 * rebuilt.
 */
using System;

public static class Constants
{
    /// <summary>
    /// Folder paths without an Assets/ prefix. A few of them end in a slash so a name can be
    /// appended directly, but most do not, so check for the trailing slash before joining a file
    /// name to one.
    /// </summary>
    public const string PATH_TO_ACTIONS = "Actions";
    public const string PATH_TO_DIALOGUE_GAME_OBJECTS = "DialogueGO";
    public const string PATH_TO_DIALOGUE_SPRITES = "DialogueSprites";
    public const string PATH_TO_DIALOGUE_PREFABS = "DialoguePrefabs";
    public const string PATH_TO_FUE_PREFABS = "FUEPrefabs";
    public const string PATH_TO_MAIL_WINDOWS = "MailWindows";
    public const string PATH_TO_MAIL_ICONS = "MailIcons";
    /// <summary>
    /// Points inside the folder of PATH_TO_MAIL_ICONS, so moving that folder means changing this
    /// path as well.
    /// </summary>
    public const string PATH_TO_DEFAULT_MAIL_ICON = "MailIcons/icon_mail";
    public const string PATH_TO_UI_REWARD_PREFABS = "RewardPrefabs";
    public const string PATH_TO_CUSTOMIZATION_SPRITES = "Customization";
    public const string PATH_TO_QUEST_ICONS = "UI/QuestIcons";
    public const string PATH_TO_STORY_PHOTOS = "StoryPhotos";
    public const string PATH_TO_JOURNAL_FRIENDS = "JournalFriends";
    public const string PATH_TO_ANIMAL_AREAS = "AnimalAreas";
    public const string PATH_TO_HISTORICAL_PHOTOS = "HistoricalPhotos";
    public const string PATH_TO_TEXT_STYLES = "TextStyles";
    /// <summary>
    /// A subfolder of PATH_TO_TEXT_STYLES, so it has to follow that folder if it moves.
    /// </summary>
    public const string PATH_TO_TEXT_STYLES_TEMPLATES = "TextStyles/NewTextStyles";
    public const string PATH_TO_UI_AUDIO_CLIPS = "Audio/UI";
    public const string PATH_TO_UI_BOOSTERS = "UI/Match3/Boosters/";
    public const string PATH_TO_CHARACTER_FOLDER = "Characters";
    public const string PATH_TO_NAVIGATIONPATH = "Navigations/Waypoints";
    public const string PATH_TO_BUBBLE_ICONS = "UI/BubbleIcons";
    public const string PATH_TO_SCRIPTABLE_ACTIONS = "ActionsScriptableObjects";
    public const string PATH_TO_SHOP_CUTSCENE_ACTIONS = "Shop/Cutscenes";
    public const string PATH_TO_AREAS_PHOTO = "UI/AreasPhoto";
    public const string PATH_TO_BUSINESS = "Business";
    public const string PATH_TO_NOTIFICATIONS = "UI/Notifications";
    public const string PATH_TO_FONT_TEXTURE_LOADER_ASSET = "FontTextureLoader";
    public const string PATH_TO_UI_SPECIAL_OFFERS = "UI/SpecialOffers/";
    public const string PATH_TO_UI_WINDOWS = "UI/UI/Windows/";
    public const string PATH_TO_BUSINESS_PREFABS = "Business/BusinessPrefabs";
    public const string PATH_TO_BUILDING_SCRIPTABLE_OBJECTS = "BuildingInteractScriptableObjects";
    public const string PHOTO_FILE_PREFIX = "photo_";
    public const string PATH_TO_LANGUAGE_ICONS = "LanguageIcons";

    /// <summary>
    /// Format pattern: string.Format with "Horse" yields "HorseFeedFinishAction".
    /// </summary>
    public const string CHARACTER_FEED_CUTSCENE_NAME = "{0}FeedFinishAction";

    public const string CHICKO_FEED_SHOP_PACK = "ChikoFeeds";
    public const string HORSE_FEED_SHOP_PACK = "HorseFeeds";
    public const string KATIE_HATS_SHOP_PACK = "KatieHats";
    public const string HORSE_SADDLES_SHOP_PACK = "HorseSaddles";
    public const string CHICKO_ACCESSORIES_SHOP_PACK = "ChikoAccessories";

    public const string CHARACTER_NAME_KATIE = "Alice";
    public const string CHARACTER_NAME_DOG = "Chicko";
    public const string CHARACTER_NAME_HORSE = "Horse";

    /// <summary>
    /// Project-relative paths that start with Assets/, the form Unity uses for asset paths in the
    /// editor and inside asset bundles, unlike the folder paths above.
    /// </summary>
    public const string PATH_TO_LOCATION_BUNDLES = "Assets/Prefabs/Locations/";
    public const string PATH_TO_RESOURCES_BUNDLES = "Assets/Prefabs/ResBundles";
    public const string PATH_TO_SETTINGS_BUNDLES = "Assets/SettingsBundles";
    /// <summary>
    /// Has no Assets/ prefix, unlike the three paths above it.
    /// </summary>
    public const string PATH_TO_STREAMING_ASSETS_BUNDLES = "AssetBundles";

    public const string COMMON_SETTINGS_FUE_BUNDLE_NAME = "settings_fue";

    /// <summary>
    /// Fill {0} with the icon's file name without its extension: string.Format with "star" gives
    /// ".../AchievementsIcons/star.png".
    /// </summary>
    public const string PATH_TO_ACHIEVEMENT_ICONS = "Assets/Prefabs/ResBundles/UI/AchievementsIcons/{0}.png";
    /// <summary>
    /// Two slots, folder first and file second: string.Format with "Barn" and "idle" gives
    /// ".../BuildingSpineTextures/Barn/idle.png". The two lines below follow the same order.
    /// </summary>
    public const string PATH_TO_BUILDING_ANIM_TEXTURES = "Assets/Prefabs/ResBundles/BuildingSpineTextures/{0}/{1}.png";
    public const string PATH_TO_SPINE_ANIM_TEXTURES = "Assets/Prefabs/ResBundles/SpineTextures/{0}/{1}.png";
    public const string PATH_TO_UI_ANIM_TEXTURES = "Assets/Prefabs/ResBundles/SpineUITextures/{0}/{1}.png";
    /// <summary>
    /// This constant and the next one hold the same pattern, so both produce the same path for the
    /// same argument.
    /// </summary>
    public const string PATH_TO_SPINE_RES_ANIM_TEXTURES = "Assets/Resources/UI/WindowsSprites/Spine/{0}.png";
    public const string PATH_TO_UI_RES_ANIM_TEXTURES = "Assets/Resources/UI/WindowsSprites/Spine/{0}.png";

    /// <summary>
    /// Holds the same value as PATH_TO_DIALOGUE_PREFABS.
    /// </summary>
    public const string DIALOGUE_PREFABS_DATABASE = "DialoguePrefabs";

    public const string QUEST_AUDIO_CONTAINER = "QuestAudioContainer";
    public const string MUSIC_AUDIO_CONTAINER = "MusicAudioContainer";
    
    public const string LOCATION_MUSIC_NAME = "rancho_location_theme_full";
    public const string BLAST_LEVEL_MUSIC_NAME = "rancho_level_blast_theme_full";

    public const string CROSS_PROMO_GAMES_CONTAINER = "CrossPromoGamesContainer";

    public const string ACTIONS_ON_COLLECT_CHEST = "OnCollectChest";
    /// <summary>
    /// Example: with the environment set to Production this returns "p_game_id", while
    /// GetKeyGameSession in Staging returns "s_game_session".
    /// </summary>
    public static string GetKeyGameId() { return GetEnvironmentedName("id"); }
    public static string GetKeyGameSession() { return GetEnvironmentedName("session"); }

    /// <summary>
    /// Prefixes the name by environment, which keeps the keys of staging, production and test
    /// builds apart. Any other enum value falls through to the plain "game_" prefix, giving
    /// "game_id" for the id key.
    /// </summary>
    private static string GetEnvironmentedName(string s)
    {
        switch (ResourceManager.GetGeneralSettings().Environment)
        {
            case GeneralSettings.EEnvironment.Staging:
                return "s_game_" + s;
            case GeneralSettings.EEnvironment.Production:
                return "p_game_" + s;
            case GeneralSettings.EEnvironment.Test:
                return "t_game_" + s;
            default:
                return "game_" + s;
        }
    }

    public const string ACTIONS_ON_GET_DAILY_BONUS = "OnGetDailyBonus";
    public const string ACTIONS_ON_GET_MAIL = "MailOnGetInboxItem";

    public const string BUNDLES_POSTFIX_HD = "";
    public const string BUNDLES_POSTFIX_SD = "sd";

    /// <summary>
    /// Extensions carry no leading dot, so callers add the "." when joining one to a file name.
    /// </summary>
    public const string FILE_EXTENSION_PNG = "png";
    public const string FILE_EXTENSION_PREFAB = "prefab";
    public const string FILE_EXTENSION_XML = "xml";
    public const string FILE_EXTENSION_ASSET = "asset";
    public const string FILE_EXTENSION_MATERIAL = "mat";
    public const string FILE_EXTENSION_JSON = "json";

    /// <summary>
    /// Bundle names are kept in lower case, as is COMMON_SETTINGS_FUE_BUNDLE_NAME above. Unity
    /// stores asset bundle names in lower case, so keep new names lower case too.
    /// </summary>
    public const string AUDIO_BUNDLE_NAME = "audio";
    public const string BUILDING_ANIM_TEXTURES_BUNDLE_NAME = "building_anims";
    public const string UI_ANIM_TEXTURES_BUNDLE_NAME = "ui_anims";
    public const string COMMON_RESOURCES_BUNDLE_NAME = "commonresources";
    public const string CHARACTER_BUNDLE_NAME = "characters";
    public const string COMMON_SETTINGS_BUNDLE_NAME = "settings";
    public const string COMMON_SETTINGS_LEVELS_BUNDLE_NAME = "settings_levels";
    public const string COMMON_SETTINGS_TEXT_BUNDLE_NAME = "settings_text";
    public const string COMMON_DIALOGUES_BUNDLE_NAME = "dialogues";
    public const string ADDITIVE_FONTS_BUNDLE_NAME = "fonts";
    public const string BLAST_COMMON_BUNDLE_NAME = "blast_res";
    public const string BLAST_FUE_BUNDLE_NAME = "blast_fue";
    public const string UI_BUNDLE_NAME = "uibundle";
    public const string TOY_YOY_SCENE_BUNDLE_NAME = "toy_toy_scene";
    public const string LOC_PARTICLES_BUNDLE_NAME = "loc_particles";
    public const string LOOTBOX_BUNDLE_NAME = "lootbox";

    public const string FILE_PATH_MAILS = "mails";

    public const string LOCALIZATION_UPDATE_MESSAGE = "OnLanguageSwitch";
    /// <summary>
    /// Each value names a localization sheet as written, spelling included.
    /// LOCALIZATION_ACHIEVEMENTS and LOCALIZATION_SHEET_ACHIEVEMENTS hold the same value, so they
    /// name one sheet.
    /// </summary>
    public const string LOCALIZATION_SHEET_COMMON = "Common";
    public const string LOCALIZATION_SHEET_QUESTS = "Quests";
    public const string LOCALIZATION_SHEET_QUESTS_POPUP = "Quest_popups";
    public const string LOCALIZATION_SHEET_DIALOGUES = "Dialogues";
    public const string LOCALIZATION_SHEET_MAILS = "Mails";
    public const string LOCALIZATION_SHEET_JOURNAL = "Journal";
    public const string LOCALIZATION_SHEET_NOTIFICATIONS = "Notifications";
    public const string LOCALIZATION_SHEET_PHRASES = "Phrases";
    public const string LOCALIZATION_SHEET_BUILDINGS = "Buildings";
    public const string LOCALIZATION_SHEET_MATCH3 = "Match3";
    public const string LOCALIZATION_SHEET_FACEBOOK = "Facebook";
    public const string LOCALIZATION_SHEET_FUE = "FUE";
    public const string LOCALIZATION_SHEET_SPECIAL_OFFERS = "SpecialOffers";
    public const string LOCALIZATION_SHEET_BUSINESS = "Business";
    public const string LOCALIZATION_ACHIEVEMENTS = "Achievments";
    public const string LOCALIZATION_GARDEN_SHOP = "Garden_shop";
    public const string LOCALIZATION_PET_SCREEN = "Pet_screen";
    public const string LOCALIZATION_WARDROBE = "Wardobe";
    public const string LOCALIZATION_SHEET_SHOP = "Shop";
    public const string LOCALIZATION_SHEET_ACHIEVEMENTS = "Achievments";
    public const string LOCALIZATION_SHEET_TOURNAMENTS = "Tournaments";
    public const string LOCALIZATION_SHEET_EVENTS = "Events";
    public const string LOCALIZATION_SHEET_PREDEF = "Predef";
    public const string LOCALIZATION_SHEET_DAILY_REWARDS = "DailyRewards";
    /// <summary>
    /// Privacy-policy text keys come in NewUser and OldUser pairs, one for each kind of user. Only
    /// the old-user set has a second link-word key.
    /// </summary>
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_TITLE_NEW_USER  = "PrivacyPolicy.Title.NewUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_TITLE_OLD_USER  = "PrivacyPolicy.Title.OldUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_BUTTON_NEW_USER = "PrivacyPolicy.Button.NewUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_BUTTON_OLD_USER = "PrivacyPolicy.Button.OldUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_BODY_NEW_USER   = "PrivacyPolicy.Body.NewUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_BODY_OLD_USER   = "PrivacyPolicy.Body.OldUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_LINK_WORD_NEW_USER = "PrivacyPolicy.LinkWord.NewUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_LINK_WORD_OLD_USER = "PrivacyPolicy.LinkWord.OldUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_LINK_WORD1_OLD_USER = "PrivacyPolicy.LinkWord1.OldUser";
    public const string LOCALIZATION_KEY_PRIVACY_POLICY_MORE_BUTTON = "PrivacyPolicy.MoreButton";

    public const string LOCALIZATION_SERVICE_KEY_PLURAL_FORMS = "plural_forms";

    public const string BUILDINGS_ROOT_GAMEOBJECT_NAME = "Locations";
    public const int HINT_QUETS_LEVEL_LIMIT = 10;
    public const int MAX_LEVEL_TO_HINT_CHEST = 21;
    public const int REWARD_CHEST_LEVEL_STEP = 10;
    public const int CELL_SIZE_HISTORICAL_PHOTO = 128;
    //Building press timings
    public const float BUILDING_START_PRESS_DURATION = 0.25f;
    public const float BUILDING_END_PRESS_DURATION = 1.15f;
    
    // Actions params
    public const string PLAYER_PREFS_MUTE_MUSIC = "PlayerPrefs.MuteMusic";
    /// <summary>
    /// Player-prefs key names. PlayerPrefs stores each value under its exact key on the device, so
    /// renaming a key leaves existing players' saved setting behind under the old name.
    /// </summary>
    public const string PLAYER_PREFS_MUTE_SOUND = "PlayerPrefs.MuteSound";
    public const string USER_INPUT_NAME = "name";
    public const string RANCHO_INPUT_NAME = "ranch_name";
    
    //Links
    public const string SIGNBOARD_BUILDING_NAME = "L1_Signboard";
    public const string LINK_RATE_US_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.example.puzzlegame";
    public const string LINK_RATE_US_APP_STORE = "https://itunes.apple.com/us/app/idAPP_STORE_ID";
    public const string LINK_RATE_US_FACEBOOK = "https://play.google.com/store/apps/details?id=com.example.puzzlegame";
    public const string LINK_FACEBOOK = "https://www.facebook.com/examplepuzzlegame/";
    public const string LINK_YOUTUBE = "https://www.youtube.com/channel/YOUTUBE_CHANNEL_ID";
    public const string LINK_INSTAGRAM = "https://www.instagram.com/examplepuzzlegame/";
    public const string LINK_TWITTER = "https://twitter.com/examplepuzzlegame/";
    public const string LINK_PRIVACY_POLICY = "https://www.studio.example/privacypolicy";


    /// <summary>
    /// One string with a newline between the two store entries, so it displays as two lines.
    /// </summary>
    public const string FACEBOOK_APP_LINKS_URL = "App Store: https://itunes.apple.com/us/app/example-puzzle-game/idAPP_STORE_ID \nGoogle Play: https://play.google.com/store/apps/details?id=com.example.puzzlegame";

    public const string MAIL_ISSUE_REPORT = "support@studio.example";

    public const string UI_AUDIO_CLIP_NAME_TASK = "ui_task";
    public const string UI_AUDIO_CLIP_NAME_GET_TASK = "ui_task_get";
    
    /// <summary>
    /// Analytics item names. Those with {0} are formatted first: string.Format with "Hammer" on the
    /// booster pattern gives "Booster.Hammer". The others are used as they stand.
    /// </summary>
    public const string ANALYTICS_ITEM_POWER_UP = "Booster.{0}";
    public const string ANALYTICS_ITEM_LIVES_REFILL = "LivesRefill";
    public const string ANALYTICS_ITEM_TURNS_REFILL = "TurnsRefill.{0}";
    public const string ANALYTICS_ITEM_LIGHTNING = "Lightning";
    public const string ANALYTICS_ITEM_RETURN_LIZARD = "ReturnLizard";
    public const string ANALYTICS_ITEM_SPECIAL_OFFER = "SpecialOffer.{0}";

    //Local notifications icons
    public const string NOTIFY_ICON_MISSING_N_DAYS = "ic_missing_for_n_days";
    /// <summary>
    /// Uses the same icon name as the missing-days notification above.
    /// </summary>
    public const string NOTIFY_ICON_REWARD_N_DAYS = "ic_missing_for_n_days";
    public const string NOTIFY_ICON_FEED_DOG = "ic_feed_pet_text";
    public const string NOTIFY_ICON_FEED_HORSE = "ic_feed_horse_text";
    public const string NOTIFY_ICON_HEARTS_RECOVERED = "ic_heart_recovered";
    public const string NOTIFY_ICON_INVITE_FRIENDS = "ic_invite_friends";

    /// <summary>
    /// Stored per device, like the mute keys. A renamed key reads as never set for existing
    /// installs; for example, the privacy-policy flag would lose its stored value.
    /// </summary>
    public const string PLAYER_PREFS_IS_PRIVACY_POLICY_SHOWN = "PlayerPrefs.IsPrivacyPolicyShown";
    public const string PLAYER_PREFS_LAST_LANGUAGE = "M2H_lastLanguage";
    public const string PLAYER_PREFS_IS_PIGGY_BANK_SHOWN = "isPiggyBankShown";
    public const string PLAYER_PREFS_IS_NEED_CONNECT_TO_SOCIAL_SERVICES = "isNeedConnectToSocialServices";
    public const string PLAYER_PREFS_CACHE_LOCAL_USER_ID = "CacheLocalUserId";
    /// <summary>
    /// Back-office step ids of the tutorial mechanics, by the id the level tutorials send (the same).
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<int, int> TutorMechanicEventIDs = new System.Collections.Generic.Dictionary<int, int>
    {
        { 10, 10 }, { 11, 11 }, { 12, 12 }, { 13, 13 }, { 14, 14 }, { 20, 20 }, { 21, 21 }, { 1000, 1000 }, { 1004, 1004 }
    };

    public const string PP = "PLACEHOLDER_KEY_";
    public const string FIRST_DEVICE_ID = "fdid";

    /// <summary>
    /// Fill {0} with a day count: string.Format with 7 gives "rewardFor7Days".
    /// </summary>
    public const string NDAYS_REWARD_ID = "rewardFor{0}Days";

    /// <summary>
    /// Each slot pads to at least two digits, so (5, 7) formats as "05:07" and (1, 2, 3) as
    /// "01:02:03". A value of 100 or more prints in full, so (125, 0) shows "125:00".
    /// </summary>
    public const string TIME_FORMAT_MS = "{0:00}:{1:00}";
    public const string TIME_FORMAT_HMS = "{0:00}:{1:00}:{2:00}";

    public const string OK_BUTTON = "Ok";
    public const string MORE_BUTTON = "More";
    public const string NEW_YEAR_EVENT_ID = "NewYear";
    public const string PATRICKS_DAY_EVENT_ID = "PatricksDay";
    public const string LINE_EVENT_ID = "LineEvent";
    // Quests whose start is reported as a tutorial step; the ids live in no shipped file, so none.
    public static readonly System.Collections.Generic.HashSet<string> questsForTutor = new System.Collections.Generic.HashSet<string>();
    // Puzzle sounds the level windows play: coins added (the puzzle's own table) and each goal-panel character's cheer.
    public static readonly string[] CoinsAddSounds = Match3Engine.Constants.CoinsAddSounds;
    /// <summary>
    /// Three entries, so the valid indices are 0 to 2. Reading index 3 or higher throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static readonly string[] BlastCharacterAnimSounds = { "BlastCharacter0", "BlastCharacter1", "BlastCharacter2" };
}
