/*
 * Gives scripts typed access to localized text: each static property passes one fixed term key to
 * Get, which forwards it to LocalizationManager.GetTermTranslation and returns the translation for
 * the language current at the moment of the read. Nothing is cached here, so a property read after
 * the language changes yields the new language's text, while a caller that stored an earlier
 * result keeps the old string. The class holds no state of its own, so what each property returns
 * depends entirely on the terms and current language held by LocalizationManager.
 */
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// Static, so properties are read as ScriptLocalization.name without an instance. Every
	/// property name here matches the key literal inside it character for character.
	/// </summary>
	public static class ScriptLocalization
	{
		/// <summary>
		/// Single entry point used by every property below. Callers may also pass a key directly
		/// for a term that has no property, e.g. Get("score") yields the same string as the score
		/// property. No check or default is applied here, so whatever GetTermTranslation returns
		/// for an unknown or null term reaches the caller unchanged.
		/// </summary>
		public static string Get(string Term)
		{
			return LocalizationManager.GetTermTranslation(Term);
		}

		/// <summary>
		/// Each property takes its key from a string literal, not from its own name. Renaming a
		/// property leaves the lookup unchanged, while editing the literal changes which term is
		/// fetched; acceleration always asks for the term "acceleration".
		/// </summary>
		public static string acceleration
		{
			// Getter only: text can't be assigned through this class. Changing what a property
			// returns means changing the term data or the current language in LocalizationManager.
			get
			{
				return ScriptLocalization.Get("acceleration");
			}
		}

		public static string addtext
		{
			get
			{
				return ScriptLocalization.Get("addtext");
			}
		}

		public static string areyousuretoquit
		{
			get
			{
				return ScriptLocalization.Get("areyousuretoquit");
			}
		}

		public static string areyousuretorestart
		{
			get
			{
				return ScriptLocalization.Get("areyousuretorestart");
			}
		}

		public static string askforreview
		{
			get
			{
				return ScriptLocalization.Get("askforreview");
			}
		}

		public static string askforreviewtitle
		{
			get
			{
				return ScriptLocalization.Get("askforreviewtitle");
			}
		}

		public static string back
		{
			get
			{
				return ScriptLocalization.Get("back");
			}
		}

		/// <summary>
		/// These keys keep their underscores, e.g. "bonus_coin". The literal is passed as is, so
		/// writing "bonuscoin" would request a different term.
		/// </summary>
		public static string bonus_coin
		{
			get
			{
				return ScriptLocalization.Get("bonus_coin");
			}
		}

		public static string bonus_game
		{
			get
			{
				return ScriptLocalization.Get("bonus_game");
			}
		}

		public static string bonus_ticket
		{
			get
			{
				return ScriptLocalization.Get("bonus_ticket");
			}
		}

		public static string brake
		{
			get
			{
				return ScriptLocalization.Get("brake");
			}
		}

		public static string braking
		{
			get
			{
				return ScriptLocalization.Get("braking");
			}
		}

		public static string buy
		{
			get
			{
				return ScriptLocalization.Get("buy");
			}
		}

		public static string cancel
		{
			get
			{
				return ScriptLocalization.Get("cancel");
			}
		}

		public static string carwonwithquest
		{
			get
			{
				return ScriptLocalization.Get("carwonwithquest");
			}
		}

		public static string checkconnection
		{
			get
			{
				return ScriptLocalization.Get("checkconnection");
			}
		}

		public static string city
		{
			get
			{
				return ScriptLocalization.Get("city");
			}
		}

		public static string cloudask
		{
			get
			{
				return ScriptLocalization.Get("cloudask");
			}
		}

		public static string clouddescription
		{
			get
			{
				return ScriptLocalization.Get("clouddescription");
			}
		}

		public static string cloudloaded
		{
			get
			{
				return ScriptLocalization.Get("cloudloaded");
			}
		}

		/// <summary>
		/// cloudsave and cloudsaved differ by one letter but are two separate keys, each looked up
		/// on its own.
		/// </summary>
		public static string cloudsave
		{
			get
			{
				return ScriptLocalization.Get("cloudsave");
			}
		}

		public static string cloudsaved
		{
			get
			{
				return ScriptLocalization.Get("cloudsaved");
			}
		}

		public static string cloudselected
		{
			get
			{
				return ScriptLocalization.Get("cloudselected");
			}
		}

		public static string coinsadded
		{
			get
			{
				return ScriptLocalization.Get("coinsadded");
			}
		}

		public static string coinsaddedforquest
		{
			get
			{
				return ScriptLocalization.Get("coinsaddedforquest");
			}
		}

		public static string congratulations
		{
			get
			{
				return ScriptLocalization.Get("congratulations");
			}
		}

		public static string connectionproblem
		{
			get
			{
				return ScriptLocalization.Get("connectionproblem");
			}
		}

		public static string control
		{
			get
			{
				return ScriptLocalization.Get("control");
			}
		}

		/// <summary>
		/// The control_opt_* keys share a prefix with the control term but are separate lookups;
		/// reading control does not fetch these option labels, and each option needs its own
		/// property.
		/// </summary>
		public static string control_opt_gyro
		{
			get
			{
				return ScriptLocalization.Get("control_opt_gyro");
			}
		}

		public static string control_opt_joystick
		{
			get
			{
				return ScriptLocalization.Get("control_opt_joystick");
			}
		}

		public static string control_opt_wheel
		{
			get
			{
				return ScriptLocalization.Get("control_opt_wheel");
			}
		}

		/// <summary>
		/// The underscore is part of the key: daily_bonus requests "daily_bonus", not "dailybonus".
		/// </summary>
		public static string daily_bonus
		{
			get
			{
				return ScriptLocalization.Get("daily_bonus");
			}
		}

		public static string day
		{
			get
			{
				return ScriptLocalization.Get("day");
			}
		}

		public static string density
		{
			get
			{
				return ScriptLocalization.Get("density");
			}
		}

		public static string desert
		{
			get
			{
				return ScriptLocalization.Get("desert");
			}
		}

		public static string developmentdescription
		{
			get
			{
				return ScriptLocalization.Get("developmentdescription");
			}
		}

		public static string distance
		{
			get
			{
				return ScriptLocalization.Get("distance");
			}
		}

		public static string done
		{
			get
			{
				return ScriptLocalization.Get("done");
			}
		}

		public static string download
		{
			get
			{
				return ScriptLocalization.Get("download");
			}
		}

		public static string downloadgame
		{
			get
			{
				return ScriptLocalization.Get("downloadgame");
			}
		}

		public static string error
		{
			get
			{
				return ScriptLocalization.Get("error");
			}
		}

		public static string everythingwillbedeleted
		{
			get
			{
				return ScriptLocalization.Get("everythingwillbedeleted");
			}
		}

		/// <summary>
		/// Unlike most keys here, these use mixed case (featureCarShareDescription). The literal is
		/// passed as is, so the casing written in the string is exactly what the lookup receives.
		/// </summary>
		public static string featureCarShareDescription
		{
			get
			{
				return ScriptLocalization.Get("featureCarShareDescription");
			}
		}

		public static string featureCarShareTitle
		{
			get
			{
				return ScriptLocalization.Get("featureCarShareTitle");
			}
		}

		public static string featureDailyBonusDescription
		{
			get
			{
				return ScriptLocalization.Get("featureDailyBonusDescription");
			}
		}

		public static string featurePassCodeDescription
		{
			get
			{
				return ScriptLocalization.Get("featurePassCodeDescription");
			}
		}

		public static string featureQuestsDescription
		{
			get
			{
				return ScriptLocalization.Get("featureQuestsDescription");
			}
		}

		public static string featureQuestsTitle
		{
			get
			{
				return ScriptLocalization.Get("featureQuestsTitle");
			}
		}

		public static string followpage
		{
			get
			{
				return ScriptLocalization.Get("followpage");
			}
		}

		public static string free
		{
			get
			{
				return ScriptLocalization.Get("free");
			}
		}

		/// <summary>
		/// The freecar* properties share a prefix only by naming; nothing in code groups them, and
		/// each sends its own full key to Get.
		/// </summary>
		public static string freecar
		{
			get
			{
				return ScriptLocalization.Get("freecar");
			}
		}

		public static string freecaralreadyused
		{
			get
			{
				return ScriptLocalization.Get("freecaralreadyused");
			}
		}

		public static string freecaraskfriend
		{
			get
			{
				return ScriptLocalization.Get("freecaraskfriend");
			}
		}

		public static string freecardescription
		{
			get
			{
				return ScriptLocalization.Get("freecardescription");
			}
		}

		public static string freecarenterkey
		{
			get
			{
				return ScriptLocalization.Get("freecarenterkey");
			}
		}

		public static string freecarforfriend
		{
			get
			{
				return ScriptLocalization.Get("freecarforfriend");
			}
		}

		public static string freecargenerate
		{
			get
			{
				return ScriptLocalization.Get("freecargenerate");
			}
		}

		public static string freecarhowto
		{
			get
			{
				return ScriptLocalization.Get("freecarhowto");
			}
		}

		public static string freecarinvalid
		{
			get
			{
				return ScriptLocalization.Get("freecarinvalid");
			}
		}

		public static string freecarkey
		{
			get
			{
				return ScriptLocalization.Get("freecarkey");
			}
		}

		public static string freecarlength
		{
			get
			{
				return ScriptLocalization.Get("freecarlength");
			}
		}

		public static string freecarmorekeys
		{
			get
			{
				return ScriptLocalization.Get("freecarmorekeys");
			}
		}

		public static string freecarpromodescription
		{
			get
			{
				return ScriptLocalization.Get("freecarpromodescription");
			}
		}

		public static string freecarsamefriend
		{
			get
			{
				return ScriptLocalization.Get("freecarsamefriend");
			}
		}

		public static string freecarself
		{
			get
			{
				return ScriptLocalization.Get("freecarself");
			}
		}

		public static string freecartitle
		{
			get
			{
				return ScriptLocalization.Get("freecartitle");
			}
		}

		public static string freecarunlocked
		{
			get
			{
				return ScriptLocalization.Get("freecarunlocked");
			}
		}

		public static string freecarwaithours
		{
			get
			{
				return ScriptLocalization.Get("freecarwaithours");
			}
		}

		public static string freecoins
		{
			get
			{
				return ScriptLocalization.Get("freecoins");
			}
		}

		public static string freeride
		{
			get
			{
				return ScriptLocalization.Get("freeride");
			}
		}

		public static string freeridesettings
		{
			get
			{
				return ScriptLocalization.Get("freeridesettings");
			}
		}

		public static string freerim
		{
			get
			{
				return ScriptLocalization.Get("freerim");
			}
		}

		public static string freeticket
		{
			get
			{
				return ScriptLocalization.Get("freeticket");
			}
		}

		public static string gameover
		{
			get
			{
				return ScriptLocalization.Get("gameover");
			}
		}

		public static string garage
		{
			get
			{
				return ScriptLocalization.Get("garage");
			}
		}

		public static string gas
		{
			get
			{
				return ScriptLocalization.Get("gas");
			}
		}

		/// <summary>
		/// The key is "get_it" with its underscore; the property name is only the C# handle for
		/// that key.
		/// </summary>
		public static string get_it
		{
			get
			{
				return ScriptLocalization.Get("get_it");
			}
		}

		public static string googleplaysigninerror
		{
			get
			{
				return ScriptLocalization.Get("googleplaysigninerror");
			}
		}

		public static string googleplussignin
		{
			get
			{
				return ScriptLocalization.Get("googleplussignin");
			}
		}

		public static string googlesignout
		{
			get
			{
				return ScriptLocalization.Get("googlesignout");
			}
		}

		public static string handling
		{
			get
			{
				return ScriptLocalization.Get("handling");
			}
		}

		public static string highspeed
		{
			get
			{
				return ScriptLocalization.Get("highspeed");
			}
		}

		public static string language
		{
			get
			{
				return ScriptLocalization.Get("language");
			}
		}

		public static string leveldownloaderror
		{
			get
			{
				return ScriptLocalization.Get("leveldownloaderror");
			}
		}

		/// <summary>
		/// The key keeps this exact spelling; changing the literal would ask for a different term
		/// than the one stored under "lifes".
		/// </summary>
		public static string lifes
		{
			get
			{
				return ScriptLocalization.Get("lifes");
			}
		}

		public static string likeus
		{
			get
			{
				return ScriptLocalization.Get("likeus");
			}
		}

		public static string load
		{
			get
			{
				return ScriptLocalization.Get("load");
			}
		}

		public static string loading
		{
			get
			{
				return ScriptLocalization.Get("loading");
			}
		}

		public static string maxreached
		{
			get
			{
				return ScriptLocalization.Get("maxreached");
			}
		}

		public static string maxspeed
		{
			get
			{
				return ScriptLocalization.Get("maxspeed");
			}
		}

		public static string music
		{
			get
			{
				return ScriptLocalization.Get("music");
			}
		}

		/// <summary>
		/// The digit belongs to the key: nearmiss2 requests "nearmiss2", and this class has no
		/// property for any other nearmiss key.
		/// </summary>
		public static string nearmiss2
		{
			get
			{
				return ScriptLocalization.Get("nearmiss2");
			}
		}

		public static string newhighscore
		{
			get
			{
				return ScriptLocalization.Get("newhighscore");
			}
		}

		public static string next
		{
			get
			{
				return ScriptLocalization.Get("next");
			}
		}

		public static string no
		{
			get
			{
				return ScriptLocalization.Get("no");
			}
		}

		public static string noscoring
		{
			get
			{
				return ScriptLocalization.Get("noscoring");
			}
		}

		/// <summary>
		/// notenoughcoinsforitem and notenoughcoinsforupgrade are distinct keys with distinct
		/// texts; choosing the wrong property returns the other message.
		/// </summary>
		public static string notenoughcoinsforitem
		{
			get
			{
				return ScriptLocalization.Get("notenoughcoinsforitem");
			}
		}

		public static string notenoughcoinsforupgrade
		{
			get
			{
				return ScriptLocalization.Get("notenoughcoinsforupgrade");
			}
		}

		public static string noticketsleft
		{
			get
			{
				return ScriptLocalization.Get("noticketsleft");
			}
		}

		public static string ok
		{
			get
			{
				return ScriptLocalization.Get("ok");
			}
		}

		public static string oneway
		{
			get
			{
				return ScriptLocalization.Get("oneway");
			}
		}

		public static string overwrite
		{
			get
			{
				return ScriptLocalization.Get("overwrite");
			}
		}

		public static string paidcoins
		{
			get
			{
				return ScriptLocalization.Get("paidcoins");
			}
		}

		public static string paused
		{
			get
			{
				return ScriptLocalization.Get("paused");
			}
		}

		public static string playnow
		{
			get
			{
				return ScriptLocalization.Get("playnow");
			}
		}

		public static string pleaseconfirm
		{
			get
			{
				return ScriptLocalization.Get("pleaseconfirm");
			}
		}

		public static string pushfreeticket
		{
			get
			{
				return ScriptLocalization.Get("pushfreeticket");
			}
		}

		/// <summary>
		/// pushmessage and pushmessage1 are two separate keys; the trailing digit makes
		/// "pushmessage1" a term of its own, not a variant of "pushmessage".
		/// </summary>
		public static string pushmessage
		{
			get
			{
				return ScriptLocalization.Get("pushmessage");
			}
		}

		public static string pushmessage1
		{
			get
			{
				return ScriptLocalization.Get("pushmessage1");
			}
		}

		public static string quality
		{
			get
			{
				return ScriptLocalization.Get("quality");
			}
		}

		/// <summary>
		/// Same pattern as the control_opt_* group: each quality option label is its own key under
		/// the quality_opt_ prefix, separate from the quality term itself.
		/// </summary>
		public static string quality_opt_high
		{
			get
			{
				return ScriptLocalization.Get("quality_opt_high");
			}
		}

		public static string quality_opt_low
		{
			get
			{
				return ScriptLocalization.Get("quality_opt_low");
			}
		}

		public static string quality_opt_medium
		{
			get
			{
				return ScriptLocalization.Get("quality_opt_medium");
			}
		}

		public static string rateus
		{
			get
			{
				return ScriptLocalization.Get("rateus");
			}
		}

		public static string rateusonstore
		{
			get
			{
				return ScriptLocalization.Get("rateusonstore");
			}
		}

		public static string reset
		{
			get
			{
				return ScriptLocalization.Get("reset");
			}
		}

		public static string resetgame
		{
			get
			{
				return ScriptLocalization.Get("resetgame");
			}
		}

		public static string score
		{
			get
			{
				return ScriptLocalization.Get("score");
			}
		}

		public static string seconds
		{
			get
			{
				return ScriptLocalization.Get("seconds");
			}
		}

		public static string selectgamemode
		{
			get
			{
				return ScriptLocalization.Get("selectgamemode");
			}
		}

		public static string selectmap
		{
			get
			{
				return ScriptLocalization.Get("selectmap");
			}
		}

		public static string sensitivity
		{
			get
			{
				return ScriptLocalization.Get("sensitivity");
			}
		}

		public static string settings
		{
			get
			{
				return ScriptLocalization.Get("settings");
			}
		}

		public static string sfx
		{
			get
			{
				return ScriptLocalization.Get("sfx");
			}
		}

		/// <summary>
		/// signin and signinwithgoogleplus are separate keys even though one name begins with the
		/// other.
		/// </summary>
		public static string signin
		{
			get
			{
				return ScriptLocalization.Get("signin");
			}
		}

		public static string signinwithgoogleplus
		{
			get
			{
				return ScriptLocalization.Get("signinwithgoogleplus");
			}
		}

		public static string signout
		{
			get
			{
				return ScriptLocalization.Get("signout");
			}
		}

		public static string speed
		{
			get
			{
				return ScriptLocalization.Get("speed");
			}
		}

		public static string spin
		{
			get
			{
				return ScriptLocalization.Get("spin");
			}
		}

		public static string startgame
		{
			get
			{
				return ScriptLocalization.Get("startgame");
			}
		}

		public static string steerbyrotation
		{
			get
			{
				return ScriptLocalization.Get("steerbyrotation");
			}
		}

		public static string success
		{
			get
			{
				return ScriptLocalization.Get("success");
			}
		}

		public static string thankyou
		{
			get
			{
				return ScriptLocalization.Get("thankyou");
			}
		}

		public static string ticketcount
		{
			get
			{
				return ScriptLocalization.Get("ticketcount");
			}
		}

		public static string ticketwonwithquest
		{
			get
			{
				return ScriptLocalization.Get("ticketwonwithquest");
			}
		}

		public static string timeattack
		{
			get
			{
				return ScriptLocalization.Get("timeattack");
			}
		}

		public static string totalcoins
		{
			get
			{
				return ScriptLocalization.Get("totalcoins");
			}
		}

		public static string tutorialcontrols
		{
			get
			{
				return ScriptLocalization.Get("tutorialcontrols");
			}
		}

		public static string tutorialhighspeed
		{
			get
			{
				return ScriptLocalization.Get("tutorialhighspeed");
			}
		}

		public static string tutorialslowmotion
		{
			get
			{
				return ScriptLocalization.Get("tutorialslowmotion");
			}
		}

		public static string twoway
		{
			get
			{
				return ScriptLocalization.Get("twoway");
			}
		}

		public static string unknownerror
		{
			get
			{
				return ScriptLocalization.Get("unknownerror");
			}
		}

		public static string verysoon
		{
			get
			{
				return ScriptLocalization.Get("verysoon");
			}
		}

		public static string village
		{
			get
			{
				return ScriptLocalization.Get("village");
			}
		}

		public static string warning
		{
			get
			{
				return ScriptLocalization.Get("warning");
			}
		}

		public static string watch
		{
			get
			{
				return ScriptLocalization.Get("watch");
			}
		}

		public static string watchavideo
		{
			get
			{
				return ScriptLocalization.Get("watchavideo");
			}
		}

		public static string winter
		{
			get
			{
				return ScriptLocalization.Get("winter");
			}
		}

		public static string wronglane
		{
			get
			{
				return ScriptLocalization.Get("wronglane");
			}
		}

		public static string yes
		{
			get
			{
				return ScriptLocalization.Get("yes");
			}
		}

		/// <summary>
		/// Last property. A new term gets a property by copying this pattern with its key as both
		/// name and literal, since nothing in this class checks that the two match.
		/// </summary>
		public static string youwin
		{
			get
			{
				return ScriptLocalization.Get("youwin");
			}
		}
	}
}
