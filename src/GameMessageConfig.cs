/// <summary>
/// Defines the string keys for messages routed through the generic AbstractMessageConfig base,
/// grouped by comment into buttons, screens, gameplay, top bar, lobby, HUD, popups, settings and
/// sound, app start-up, remote profile and config sync, screen transitions, saved data and
/// gestures, game services, social login, in-app purchasing, ads, analytics and native views. Each
/// key is a static readonly field whose value is a lowercase, underscore-separated string. Many
/// keys come in request and reply sets, such as a load request with its complete and failed
/// replies, or a purchase request followed by success, failure, receipt validation and dispensing
/// messages. Field names do not always match their values; ADS_INIT_COMPLETE, for instance, holds
/// "ads_start_init_complete".
/// </summary>
public class GameMessageConfig : AbstractMessageConfig<GameMessageConfig> {

    public static readonly string BACK_BUTTON_PRESSED = "back_button";
    public static readonly string SETTINGS_BUTTON_PRESSED = "settings_button";
    //SCREENS
    public static readonly string MENU_ENTER = "menu_enter";
    public static readonly string MENU_EXIT = "menu_exit";
    //game
    public static readonly string GAME_START = "game_start";
    public static readonly string GAME_NEW_SILHOUWHAT = "game_new_silhouwhat";
    public static readonly string GAME_WAIT_FOR_FIRST_USER_ACTION = "game_wait_for_first_user_action";
    public static readonly string GAME_WAIT_FOR_USER_ACTION = "game_wait_for_user_action";
    public static readonly string GAME_SHOW_SUMMARY = "game_show_summary";
    public static readonly string GAME_FINISH_SILHOUWHAT = "game_finish_silhouwhat";
    public static readonly string GAME_CONTINUE = "game_continue";
    public static readonly string GAME_PAUSE = "game_pause";
    public static readonly string GAME_RESUME = "game_resume";
    public static readonly string GAME_QUIT_TO_MENU = "game_quit_to_menu";
    public static readonly string GAME_END = "game_end";
    
    public static readonly string SET_LETTER_TILES = "set_letter_tiles";
    public static readonly string GUESS_SUBMITTED = "guess_submitted";
    public static readonly string GUESS_RESULT = "guess_result";
    public static readonly string CORRECT_GUESS_ANIMATION_COMPLETE = "correct_guess_animation_complete";
    public static readonly string PAINTBALL_SELECTED = "paintball_selected";
    public static readonly string USED_PAINTBALLS = "used_paintballs";
    public static readonly string UPDATE_SELECTED_BALL = "update_selected_ball";
    //TOP BAR
    public static readonly string ADD_CURRENCY = "add_currency";
    public static readonly string CLEAR_CURRENCY = "clear_currency";
    public static readonly string REQUEST_SPEND_CURRENCY = "request_spend_currency";
    public static readonly string CURRENCY_SPEND_RESPONSE = "currency_spend_response";
    public static readonly string SHOW_SHOP = "show_shop";
    public static readonly string TOGGLE_TOP_BAR = "toggle_top_bar";
    public static readonly string TOGGLE_BACK_BUTTON = "toggle_back_button";
    
    //LOBBY
    public static readonly string UPDATE_CATEGORY_PROGRESS = "update_category_progress";
    public static readonly string RESET_CATEGORY_PROGRESS = "reset_category_progress";
    
    //HUD
    public static readonly string UPDATE_LEVEL_INDEX = "update_level_index";
    public static readonly string FIRE_PAINTBALL = "fire_paintball";
    
    public static readonly string UPDATE_HINTS = "update_hints";
    public static readonly string SHOW_POINTER = "show_pointer";
    public static readonly string HIDE_POINTER = "hide_pointer";
    
    //POPUPS
    public static readonly string SHOW_POPUP = "show_pop_up";
    public static readonly string ENABLE_TOP_BAR = "enable_top_bar";
    
    public static readonly string SHOW_RATE_US = "show_rate_us";
    
    //SETTINGS
    public static readonly string UPDATE_MASTER_VOLUME = "update_master_volume";
    public static readonly string UPDATE_MUSIC_VOLUME = "update_music_volume";
    public static readonly string UPDATE_SFX_VOLUME = "update_sfx_volume";

    public static readonly string PLAY_SOUND = "play_sound";
    public static readonly string PLAY_MUSIC = "play_music";

    public static readonly string TOGGLE_MUSIC_FILTER = "toggle_music_filter";



    //APP_INIT
    public static readonly string APP_START = "app_start";

    public static readonly string LOAD_CONFIG = "load_config";
    public static readonly string CONFIG_LOADED = "config_loaded";

    public static readonly string CREATE_INITIAL_VIEWS = "create_initial_views";
    public static readonly string INITIAL_VIEWS_CREATED = "initial_views_created";

    public static readonly string INITIALIZE_PURCHASING = "init_purchasing";
    public static readonly string INITIALIZED_PURCHASING = "initialized_purchasing";

    public static readonly string LOAD_ASSETS = "load_assets";
    public static readonly string ASSET_LOAD_COMPLETE = "asset_load_complete";
    
    public static readonly string CHECK_ASYNC_INIT_STATE = "check_async_init_state";
    public static readonly string ASYNC_INIT_STATE_CONTINUE = "async_init_state_continue";
        
    public static readonly string CURRENT_STICKER_DATA = "current_sticker_data";
    
    public static readonly string GAME_TRY_SAVE_ON_PAUSE = "game_try_save_on_pause";

    public static readonly string CREATE_MAIN_VIEWS = "create_main_views";
    public static readonly string MAIN_VIEWS_CREATED = "main_views_created";
    
    public static readonly string APP_LOAD_COMPLETE = "app_load_complete";
    
    public static readonly string DOWNLOAD_COMPLETE = "download_complete";

    //NB OFFER
    public static readonly string ENABLE_NB_OFFER = "enable_nb_offer";
    public static readonly string NB_OFFER_POPUP = "nb_offer_popup";
    public static readonly string SHOW_NB_OFFER_IN_HUD = "show_nb_offer_in_hud";
        
    
    //ARGO_MESSAGING
    
    public static readonly string ARGO_SYNC_ANON_USER = "argo_sync_anon_user";
    public static readonly string ARGO_SYNC_FB_USER = "argo_sync_fb_user";
    public static readonly string ARGO_USER_READY = "argo_user_ready";
    public static readonly string ARGO_SYNC_FAILED = "argo_sync_failed";
    
    public static readonly string ARGO_LOAD_GAME_CONFIG = "argo_load_game_config";
    public static readonly string ARGO_LOAD_GAME_CONFIG_FAILED = "argo_load_game_config_failed";
    public static readonly string ARGO_LOAD_GAME_CONFIG_COMPLETE = "argo_load_game_config_complete";
    
    public static readonly string ARGO_LOAD_PLAYER_PROFILE = "argo_load_player_profile";
    public static readonly string ARGO_LOAD_PLAYER_PROFILE_FAILED = "argo_load_player_profile_failed";
    public static readonly string ARGO_LOAD_PLAYER_PROFILE_COMPLETE = "argo_load_player_profile_complete";
    
    public static readonly string ARGO_SAVE_PLAYER_PROFILE = "argo_save_player_profile";
    public static readonly string ARGO_SAVE_PLAYER_PROFILE_FAILED = "argo_save_player_profile_failed";
    public static readonly string ARGO_SAVE_PLAYER_PROFILE_COMPLETE = "argo_save_player_profile_complete";
    
    //SCREEN_TRANSITION
    public static readonly string SCREEN_TRANSITION_REQUESTED = "screen_transition_requested";
    public static readonly string SCREEN_TRANSITION_READY = "screen_transition_ready";
    public static readonly string SCREEN_TRANSITION_DISMISSED = "screen_transition_dismissed";   



    //DATA
    public static readonly string SAVE_GAME_CONFIG = "save_game_config";
	public static readonly string SAVE_PLAYER_PROFILE = "save_player_profile";
    public static readonly string SAVE_CURRENT_GAME_PROGRESS = "save_current_game_progress";
	public static readonly string DELETE_PLAYER_PROFILE = "delete_player_profile";
	public static readonly string DELETE_GAME_CONFIG = "delete_game_config";
    public static readonly string DELETE_PLAYER_PROGRESS = "delete_player_progress";
    
    public static readonly string ENABLE_GESTURES = "enable_gestures";
    public static readonly string DISABLE_GESTURES = "disable_gestures";
    public static readonly string SWIPE_GESTURE = "swipe_gesture";
    
    //GAME_SERVICES
    public static readonly string START_GAME_SERVICES = "start_game_services";
    public static readonly string GAME_SERVICES_LOGOUT = "game_services_logout";
    public static readonly string GAME_SERVICES_READY = "game_services_ready";
    public static readonly string GAME_SERVICES_LOGIN_FAILED = "game_services_login_failed";
    public static readonly string GAME_SERVICES_LOGIN_TOGGLE = "game_services_login_toggle";
    public static readonly string REPORT_ACHIEVEMENT = "report_achievement";
    public static readonly string SHOW_ACHIEVEMENTS = "show_achievements";
    
    
    
    //FB
    public static readonly string INIT_FB = "fb_init";
    public static readonly string FB_LOGIN = "fb_login";
    public static readonly string FB_LOGIN_CHECK = "fb_login_check";
    public static readonly string FB_LOGIN_CHECK_TRUE = "fb_login_check_true";
    public static readonly string FB_LOGIN_CHECK_FALSE = "fb_login_check_false";
    public static readonly string FB_LOGIN_REQUESTED = "fb_login_requested";
    public static readonly string FB_LOGIN_FAIL = "fb_login_fail";
    public static readonly string FB_LOGOUT = "fb_logout";
    public static readonly string FB_NEWSFEED_SHARE = "fb_newsfeed_share";
    
    public static readonly string IAP_PRODINFO_REQUEST = "iap_prodinfo_request";
    public static readonly string IAP_PRODINFO_READY = "iap_prodinfo_ready";
    public static readonly string IAP_PRODINFO_RESPONSE = "iap_prodinfo_response";
    
    public static readonly string IAP_PURCHASE_REQUEST = "iap_purchase_request";
    public static readonly string IAP_PURCHASE_SUCCESS = "iap_purchase_success";
    public static readonly string IAP_PURCHASE_FAILURE = "iap_purchase_failure";
    public static readonly string IAP_RECEIPT_VALIDATION_REQUEST = "iap_reciept_validation_request";
    public static readonly string IAP_RECEIPT_VALIDATION_RESPONSE = "iap_reciept_validation_response";
    public static readonly string IAP_DISPENSE_PRODUCT_REQUEST = "iap_dispense_product_request";
    public static readonly string IAP_PRODUCT_DISPENSED = "iap_product_dispensed";
    public static readonly string IAP_RESTORE_PRODUCTS = "iap_restore_products";
    
    
    
    
	//ADS
	public static readonly string ADS_START_INIT = "ads_start_init";
	public static readonly string ADS_INIT_COMPLETE = "ads_start_init_complete";

	public static readonly string ADS_SHOW_REWARDED_VIDEO = "ads_show_rewarded_video";
	public static readonly string ADS_SHOW_INTERSTITIAL = "ads_show_interstitial";
	public static readonly string ADS_SHOW_BANNER = "ads_show_banner";

	public static readonly string ADS_REQUEST_REWARDED_VIDEO = "ads_request_rewarded_video";
	public static readonly string ADS_REQUEST_INTERSTITIAL = "ads_request_interstitial";
	public static readonly string ADS_REQUEST_BANNER = "ads_request_banner";
	
	public static readonly string ADS_DESTROY_BANNER = "ads_destroy_banner";
	public static readonly string ADS_REWARD_USER = "ads_reward_user";

	public static readonly string AD_AVAILABLE = "ad_available";

	public static readonly string ADS_SEGMENT_USER = "ads_segment_user"; 
	
	public static readonly string ANALYTICS_TEST_EVENT = "analytics_test_event";
	public static readonly string ANALYTICS_GAMEPLAY_EVENT = "analytics_gameplay_event";
	public static readonly string ANALYTICS_LOG_SCREEN = "analytics_log_screen";
	public static readonly string ANALYTICS_SOFT_TRANSACTION = "analytics_soft_transaction";
	public static readonly string ANALYTICS_GAME_STATE = "analytics_game_state_change";
	public static readonly string ANALYTICS_BUTTON_PRESS = "analytics_button_press";
	public static readonly string ANALYTICS_SERVER_TIME = "analytics_server_time";
	public static readonly string ANALYTICS_WINDOW_UPDATE = "analytics_window_update";
	public static readonly string ANALYTICS_SCREEN_UPDATE = "analytics_screen_update";
	public static readonly string ANALYTICS_VIEW_CONTEXT = "analytics_view_context";
	
	 //NATIVE_VIEW MESSAGES
    public static readonly string NATIVE_VIEW_TWITTER_SHARE = "native_view_twitter_share";
    public static readonly string NATIVE_VIEW_FB_SHARE = "native_view_fb_share";
    public static readonly string NATIVE_VIEW_RATE_APP = "native_view_rate_app";
    public static readonly string NATIVE_VIEW_EMAIL_SUPPORT = "native_view_email_support";
}
