using UnityEngine;

namespace Elreno.Adrotator
{
    /// <summary>
    /// Holds the id or key for each network, platform and ad type. The fields are static and not
    /// readonly, so any code in the assembly can overwrite them at runtime before a network reads
    /// them.
    /// </summary>
    internal class AdRotatorAdSettings
    {

        /*---------------------------------------------
		 * 
		 * IMPORTANT SETTINGS
		 *  
		 * 
		 * -------------------------------------------*/
        internal static bool Amazon_Test_Mode = false;
        internal static int RewardPerVideo = 3;


        /*---------------------------------------------
		 * 
		 * EACH AD NETWORK HAS DIFFERENT IDS ACCORDING TO PLATFORM AND 
		 * TYPE OF AD
		 * 
		 * 
		 * IF YOU DON'T HAVE A SPECIFIC ID, LEAVE IT EMPTY.
		 * 
		 * 
		 * PLEASE NOTICE, EVERY GAME GOT DIFFERENT IDS! 
		 * DONT COPY ANY OF THESE - THEY WILL RESULT IN 
		 * ACCOUNT SUSPENSION 
		 * 
		 * -------------------------------------------*/

        // Admob		 
        internal static string Admob_Android_Banner_Id = "YOUR_ADMOB_ANDROID_BANNER_ID"; // Replace me!		
        internal static string Admob_Android_Interstitial_Id = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID"; // Replace me!		
        /// <summary>
        /// Android and iOS each carry their own id for every ad type. A value set for one platform
        /// is never used on the other.
        /// </summary>
        internal static string Admob_Android_Video_Id = ""; // Should be video ID here
        internal static string Admob_iOS_Banner_Id = "YOUR_ADMOB_IOS_BANNER_ID"; // Replace me!
        internal static string Admob_iOS_Interstitial_Id = "YOUR_ADMOB_IOS_INTERSTITIAL_ID"; // Replace me!
        internal static string Admob_iOS_Video_Id = ""; // Should be video ID here

        // Amazon
        internal static string Amazon_Android_App_Key = "YOUR_AMAZON_ANDROID_APP_KEY"; // Replace me!
        internal static string Amazon_iOS_App_Key = ""; // If you publish on iOS, then repalce with real App ID

        // Facebook
        internal static string Facebook_Android_Banner_Id = "YOUR_FACEBOOK_ANDROID_BANNER_ID"; // Replace me!
        internal static string Facebook_Android_Interstitial_Id = "YOUR_FACEBOOK_ANDROID_INTERSTITIAL_ID"; // Replace me!
        internal static string Facebook_iOS_Banner_Id = "YOUR_FACEBOOK_IOS_BANNER_ID"; // Replace me!
        internal static string Facebook_iOS_Interstitial_Id = "YOUR_FACEBOOK_IOS_INTERSTITIAL_ID"; // Replace me!
        internal static string Facebook_Android_Native_LevelMap = ""; // Replace me!
        internal static string Facebook_iOS_Native_LevelMap = ""; // Replace me!


        // UnityAds
        internal static string UnityAds_Android_Game_ID = "YOUR_UNITYADS_ANDROID_GAME_ID";
        /// <summary>
        /// Unity Ads picks placements by zone name rather than by id. These names must match the
        /// zones configured for the game, one zone for pictures and one for video.
        /// </summary>
        internal static string UnityAds_Android_Picture_Zone_Id = "defaultZone";
        internal static string UnityAds_Android_Video_Zone_Id = "rewardedVideoZone";
        internal static string UnityAds_iOS_Game_ID = "YOUR_UNITYADS_IOS_GAME_ID";
        internal static string UnityAds_iOS_Picture_Zone_Id = "defaultZone";
        internal static string UnityAds_iOS_Video_Zone_Id = "rewardedVideoZone";
    }
}
