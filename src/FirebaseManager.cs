/*
 * Sends analytics to Firebase. On Start it checks the SDK's dependencies, then turns on
 * collection, sets a sign-up user property and logs one user_profile event describing the app and
 * device. The remaining static methods can be called from anywhere without an instance. Each packs
 * its arguments into a Parameter array and logs one named event. Event names are either Firebase's
 * predefined constants or plain strings, and most counts are passed and logged as strings, while
 * the currency amounts are logged as integers.
 */
using UnityEngine;
using Firebase.Analytics;
using Firebase;

public class FirebaseManager : MonoBehaviour 
{
    private void Start()
    {
        // Start is Unity's one-time entry point, so the profile event is logged once per instance
        // of this component.
        if (CheckDependencies())
        {
            InitializeFirebase();
        }
        else
        {
            Debug.LogError("Could not resolve all Firebase dependencies");
        }
    }

    /// <summary>
    /// Start uses the returned value to decide whether InitializeFirebase runs.
    /// </summary>
    private static bool CheckDependencies()
    {
        DependencyStatus result = FirebaseApp.CheckDependencies();
        // When the status is not Available, an asynchronous repair is started and the status is
        // checked again once that task finishes.
        if (result != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(a_task =>
            {
                result = FirebaseApp.CheckDependencies();

                return result == DependencyStatus.Available;
            });
        }

        return true;
    }

	private static void InitializeFirebase()
	{
		// Collection is switched on first, ahead of every property and event set in this method.
		FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

        // 
        // Defining user properties
        //

        FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");

        // Values are read at call time; systemLanguage is logged by its enum name, so
        // SystemLanguage.English becomes "English", and ad_id and cognito_id come from
        // AdvertismentIDWrapper and Argo as they stand at Start.
        Parameter[] defaultUserParams =
        {
            new Parameter("app_version", Application.version),
            new Parameter("model", SystemInfo.deviceModel),
            new Parameter("OS_name", SystemInfo.operatingSystem),
            new Parameter("ad_id", AdvertismentIDWrapper.AdvertismentID()),
			new Parameter("cognito_id", Argo.cognitoId),
            new Parameter("language", Application.systemLanguage.ToString())
        };

        FirebaseAnalytics.LogEvent("user_profile", defaultUserParams);
    }

    //
    // Custom Events
    //

    public static void LogInAppPurchaseInitiated(string a_screenName, string a_productId)
    {
		// LogInAppPurchaseVerified sends the same two parameters, so the initiated and verified
		// events carry matching keys.
		Parameter[] parameters = 
		{
			new Parameter("screen_name", a_screenName),
			new Parameter("product_id", a_productId)
		};

        FirebaseAnalytics.LogEvent("in_app_purchase_initiated", parameters);
    }

    public static void LogInAppPurchaseVerified(string a_screenName, string a_productId)
    {
        Parameter[] parameters = 
		{
			new Parameter("screen_name", a_screenName),
			new Parameter("product_id", a_productId)
		};

        FirebaseAnalytics.LogEvent("in_app_purchase_verified", parameters);

        // After a verified purchase the user property monetisation_status becomes "spender";
        // Firebase attaches user properties to later events, and nothing here sets it back.
        FirebaseAnalytics.SetUserProperty("monetisation_status", "spender");
    }

    /// <summary>
    /// Pairs with LogRewardedAdCompleted; only this half records the screen.
    /// </summary>
    public static void LogRewardedAdInititated(string a_screenName)
    {
        Parameter[] parameters =
        {
            new Parameter("screen_name", a_screenName)
        };

        FirebaseAnalytics.LogEvent("rewarded_ad_initiated", parameters);
    }

    public static void LogRewardedAdCompleted()
    {
        // Logged with no parameters, unlike the initiated event, which carries screen_name.
        FirebaseAnalytics.LogEvent("rewarded_ad_completed");
    }

    public static void LogPresentOffer(string a_screenName, string a_offerName)
    {
        Parameter[] parameters =
        {
            new Parameter("screen_name", a_screenName),
            new Parameter("offer_name", a_offerName)
        };

        // Uses Firebase's predefined present-offer event name instead of a custom string.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPresentOffer, parameters);
    }

    public static void LogSpendVirtualCurrency(string a_itemName, string a_virtualCurrencyName, int a_value, string a_screenName)
    {
        // value is an int, so it is sent as a numeric parameter, while the other three are
        // strings.
        Parameter[] parameters =
        {
            new Parameter("item_name", a_itemName),
            new Parameter("virtual_currency_name", a_virtualCurrencyName),
			new Parameter("value", a_value),
            new Parameter("screen_name", a_screenName)
        };

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, parameters);
    }

    public static void LogEarnVirtualCurrency(string a_origin, string a_virtualCurrencyName, int a_value, string a_screenName)
    {
        Parameter[] parameters =
        {
            new Parameter("origin", a_origin),
			new Parameter("virtual_currency_name", a_virtualCurrencyName),
			new Parameter("value", a_value),
			new Parameter("screen_name", a_screenName)
        };

        // Unlike the spend event, this uses the custom name earn_virtual_currency instead of a
        // Firebase constant.
        FirebaseAnalytics.LogEvent("earn_virtual_currency", parameters);
    }

    public static void LogTutorialBegin()
    {
        // Tutorial begin and complete use Firebase's predefined event names and carry no
        // parameters.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
    }

    public static void LogTutorialComplete()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
    }

    public static void LogLevelStart(string a_levelName)
    {
        Parameter[] parameters =
        {
            new Parameter("level_name", a_levelName)
        };

        FirebaseAnalytics.LogEvent("level_start", parameters);
    }

    public static void LogLevelComplete(string a_levelName, string a_hintsRewarded)
    {
        // hints_rewarded arrives as a string, so it is logged as text even when it holds a number.
        Parameter[] parameters =
        {
            new Parameter("level_name", a_levelName),
            new Parameter("hints_rewarded", a_hintsRewarded)
        };

        FirebaseAnalytics.LogEvent("level_complete", parameters);
    }

    public static void LogLevelUnlock(string a_levelName, string a_totalStarCount)
    {
        // total_star_count is likewise a string parameter.
        Parameter[] parameters =
        {
            new Parameter("level_name", a_levelName),
            new Parameter("total_star_count", a_totalStarCount)
        };

        FirebaseAnalytics.LogEvent("level_unlock", parameters);
    }

    public static void LogCategoryStart(string a_catergoryName, string a_levelName)
    {
        // Category start and complete send identical parameters; only the event name differs.
        Parameter[] parameters =
        {
            new Parameter("category_name", a_catergoryName),
            new Parameter("level_name", a_levelName)
        };

        FirebaseAnalytics.LogEvent("category_start", parameters);
    }

    public static void LogCategoryComplete(string a_catergoryName, string a_levelName)
    {
        Parameter[] parameters =
        {
            new Parameter("category_name", a_catergoryName),
            new Parameter("level_name", a_levelName)
        };

        FirebaseAnalytics.LogEvent("category_complete", parameters);
    }

    public static void LogStickerStart(string a_levelName, string a_categoryName, string a_stickerName, string a_playCount)
    {
        // play_count is passed as a string and is sent with both sticker_start and
        // sticker_complete.
        Parameter[] parameters =
        {
            new Parameter("level_name", a_levelName),
            new Parameter("category_name", a_categoryName), 
			new Parameter("sticker_name", a_stickerName),
			new Parameter("play_count", a_playCount)
        };

        FirebaseAnalytics.LogEvent("sticker_start", parameters);
    }

    public static void LogStickerComplete(string a_levelName, string a_categoryName, string a_stickerName, string a_starCount, string a_hintsUsed, string a_paintballsUsed, string a_playCount)
    {
        // All seven arguments are strings, so star, hint, paintball and play counts are logged as
        // text.
        Parameter[] parameters =
        {
            new Parameter("level_name", a_levelName),
            new Parameter("category_name", a_categoryName),
            new Parameter("sticker_name", a_stickerName),
            new Parameter("star_count", a_starCount),
            new Parameter("hints_used", a_hintsUsed),
            new Parameter("paintballs_used", a_paintballsUsed),
			new Parameter("play_count", a_playCount)
        };

        FirebaseAnalytics.LogEvent("sticker_complete", parameters);
    }

    public static void LogPaintballsDepleted(string a_levelName, string a_catergoryName, string a_stickerName)
    {
        // Paintball and hint depletion send the same three location parameters.
        Parameter[] parameters =
        {
            new Parameter("level_name", a_levelName),
            new Parameter("category_name", a_catergoryName),
			new Parameter("sticker_name", a_stickerName)
        };

        FirebaseAnalytics.LogEvent("paintballs_depleted", parameters);
    }

    public static void LogHintsDepleted(string a_levelName, string a_catergoryName, string a_stickerName)
    {
        Parameter[] parameters =
        {
            new Parameter("level_name", a_levelName),
            new Parameter("category_name", a_catergoryName),
            new Parameter("sticker_name", a_stickerName)
        };

        FirebaseAnalytics.LogEvent("hints_depleted", parameters);
    }

    public static void LogRatingsPromptChoice(string a_screenName, string a_choice)
    {
        Parameter[] parameters =
        {
            new Parameter("screen_name", a_screenName),
            new Parameter("choice", a_choice)
        };

        // The event is logged under the name love_prompt, not after the method name.
        FirebaseAnalytics.LogEvent("love_prompt", parameters);
    }

    public static void LogQuitToMenu(string a_levelName, string a_categoryName, string a_stickerName, string a_hintsUsed, string a_paintballsUsed)
    {
        // Same location and usage keys as sticker_complete, minus star_count and play_count.
        Parameter[] parameters =
        {
            new Parameter("level_name", a_levelName),
            new Parameter("category_name", a_categoryName),
            new Parameter("sticker_name", a_stickerName),
            new Parameter("hints_used", a_hintsUsed),
            new Parameter("paintballs_used", a_paintballsUsed)
        };

        FirebaseAnalytics.LogEvent("quit_to_menu", parameters);
    }

    public static void LogUserLogin(string a_platform, string a_screenName)
    {
        // platform is a free-form string chosen by the caller.
        Parameter[] parameters =
        {
            new Parameter("platform", a_platform),
            new Parameter("screen_name", a_screenName)
        };

        FirebaseAnalytics.LogEvent("user_login", parameters);
    }

    public static void LogShare(string a_platform, string a_contentType, string a_stickerName)
    {
        // The trailing comma after the last element is allowed in a C# array initializer.
        Parameter[] parameters =
        {
            new Parameter("platform", a_platform),
            new Parameter("content_type", a_contentType),
			new Parameter("sticker_name", a_stickerName),
        };

        FirebaseAnalytics.LogEvent("share", parameters);
    }

    public static void LogUnlockAchievement(string a_achievementId, string a_achievementName)
    {
        Parameter[] parameters =
        {
            new Parameter("achievement_id", a_achievementId),
            new Parameter("achievement_name", a_achievementName)
        };

        // Uses Firebase's predefined unlock-achievement event name.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement, parameters);
    }

    public static void LogLoadingScreenComplete()
    {
        // The loading-screen and play-button events are plain markers with no parameters.
        FirebaseAnalytics.LogEvent("loading_screen_complete");
    }

    public static void LogPlayButtonPressed()
    {
        FirebaseAnalytics.LogEvent("play_button_pressed");
    }
}
