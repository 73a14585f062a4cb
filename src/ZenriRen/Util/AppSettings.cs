/*
 * Typed accessors over string user preferences for language, category, image loading,
 * notifications, the registration id, a log string and the Telugu font name. The language,
 * category, image, notification and registration-id getters read through Utility.GetUserPreference
 * and substitute a default when the stored value is null or empty. Setters write the raw string
 * back unchanged. The font name is kept only in a static field, not in preferences.
 */
using System;

using Android.Graphics;

using ZenriRen.Util;

namespace ZenriRen.Util
{
	public class AppSettings
	{
		/// <summary>
		/// Base name of the asset font; the list adapter loads "fonts/&lt;name&gt;.ttf" from it.
		/// </summary>
		static string teluguFontFamilyName="mallanna";
		const string LanguageConstant = "LANGUAGE";
		const string CategoryConstant = "CATEGORY";
		const string NotificationSettings = "NOTIFICATIONSETTINGS";
		const string loadimagessettings = "loadimagessettings";
		const string loadimagessettingsenabled = "loadimagesenabled";
		const string logConstant="log";
		const string RegisterIdConstant = "REGISTERID";

		public AppSettings ()
		{
		}

		/// <summary>
		/// Falls back to ENGLISH when unset; callers compare it case-insensitively.
		/// </summary>
		public static string GetSelectedLanguage
		{
			get
			{
				string settingValue = Utility.GetUserPreference (LanguageConstant);

				if (settingValue != null && !string.IsNullOrEmpty(settingValue))
				{
					return settingValue;
				}
			
				return "ENGLISH";
			}
		}


		public static string GetCategory
		{
			get
			{
				string settingValue = Utility.GetUserPreference (CategoryConstant);

				if (settingValue != null && !string.IsNullOrEmpty(settingValue))
				{
					return settingValue;
				}

				// Unset category defaults to POLITICS.
				return "POLITICS";
			}
		}

		public static void SetCategory(string category)
		{
			Utility.SetUserPreference(CategoryConstant,category);
		}

		public static void SetSelectedLanguage(string language)
		{
			Utility.SetUserPreference(LanguageConstant,language);
		}

		/// <summary>
		/// Any stored value other than ENGLISH, in any letter case, counts as non-English.
		/// </summary>
		public static bool IsSelectedLanguageEnglish()
		{
			if (!AppSettings.GetSelectedLanguage.ToUpper().Equals ("ENGLISH")) 
			{
				return false;
			} 

			return true;
		}

		/// <summary>
		/// When unset, returns the text of the loadimagessettingsenabled constant.
		/// </summary>
		public static string GetEnableOrDisableImages
		{
			get
			{
				string settingValue = Utility.GetUserPreference (loadimagessettings);

				if (settingValue != null  && !string.IsNullOrEmpty(settingValue))
				{
					return Convert.ToString (settingValue);
				}

				return loadimagessettingsenabled;
			}
		}

		public static void SetEnableOrDisableImages(string enableOrDisable)
		{
			Utility.SetUserPreference (loadimagessettings,enableOrDisable);
		}

		/// <summary>
		/// Reads the key named by loadimagessettingsenabled. Unset, empty or TRUE in any case means
		/// enabled; any other stored value disables.
		/// </summary>
		public static bool IsImageLoadingTrue()
		{
			var value = Utility.GetUserPreference (loadimagessettingsenabled);
			if (value == null || string.IsNullOrEmpty (value) || value.ToUpper () == "TRUE") 
			{
				return true;
			}
			else 
			{
				return false;
			}
		}

		public static string GetEnableOrDisableNotification
		{
			get
			{
				string settingValue = Utility.GetUserPreference (NotificationSettings);

				if (settingValue != null && !string.IsNullOrEmpty(settingValue))
				{
					return Convert.ToString (settingValue);
				}

				return "ENABLE";
			}
		}

		public static void SetEnableOrDisableNotification(string enableOrDisable)
		{
			Utility.SetUserPreference(NotificationSettings,enableOrDisable);
		}

		/// <summary>
		/// Enabled unless a value other than ENABLE (any case) is stored.
		/// </summary>
		public static bool IsNotificationEnabled()
		{
			if (AppSettings.GetEnableOrDisableNotification.ToUpper().Equals ("ENABLE")) {
				return true;
			} 

			return false;
		}

		/// <summary>
		/// Empty string when no registration id has been saved.
		/// </summary>
		public static string GetDeviceUniqueId 
		{
			get
			{
				string settingValue = Utility.GetUserPreference (RegisterIdConstant);

				if (settingValue != null && !string.IsNullOrEmpty(settingValue))
				{
					return settingValue ;
				}

				return "";
			}
		}

		public static void SetDeviceUniqueId(string regId)
		{
			Utility.SetUserPreference(RegisterIdConstant,regId);
		}

		public static string GetLog
		{
			get
			{
				// No default: returns whatever the preference layer gives for a missing key.
				return Utility.GetUserPreference (logConstant);
			}
		}

		public static void SetLog(string log)
		{
			Utility.SetUserPreference(logConstant,log);
		}

		public static string TeluguFont
		{
			get
			{
				return teluguFontFamilyName;
			}
			set
			{
				teluguFontFamilyName=value;
			}
		}
	}
}
