/*
 * Holds fixed data for each achievement: a string id plus a _Points and a _Count integer, grouped
 * by a shared name prefix. Every member is a compile-time constant, so its value is copied into
 * calling code when that code is built. The ids are decimal strings, not integers, and "17" and
 * "18" have no entry, so the ids are not contiguous.
 */
using UnityEngine;

// Only going to use the final completed version for now, not a ton to worry about with processing accomplishments
class AchievementConstants
{
	/// <summary>
	/// The first nine entries, ids "0" to "8", all share 25 points and a count of 20.
	/// </summary>
	public const string SunnySkiesCompleted = "0";
	public const int SunnySkiesCompleted_Points = 25;
	public const int SunnySkiesCompleted_Count = 20;

	public const string DuskCompleted = "1";
	public const int DuskCompleted_Points = 25;
	public const int DuskCompleted_Count = 20;

	public const string StarlightCompleted = "2";
	public const int StarlightCompleted_Points = 25;
	public const int StarlightCompleted_Count = 20;
	
	public const string GoldenSkies = "3";
	public const int GoldenSkies_Points = 25;
	public const int GoldenSkies_Count = 20;

	public const string GoldenEvenings = "4";
	public const int GoldenEvenings_Points = 25;
	public const int GoldenEvenings_Count = 20;

	public const string GoldenStarlight = "5";
	public const int GoldenStarlight_Points = 25;
	public const int GoldenStarlight_Count = 20;

	public const string PerfectionistVol_1 = "6";
	public const int PerfectionistVol_1_Points = 25;
	public const int PerfectionistVol_1_Count = 20;

	public const string PerfectionistVol_2 = "7";
	public const int PerfectionistVol_2_Points = 25;
	public const int PerfectionistVol_2_Count = 20;

	public const string PerfectionistVol_3 = "8";
	public const int PerfectionistVol_3_Points = 25;
	public const int PerfectionistVol_3_Count = 20;

	/// <summary>
	/// From here the points drop to 5, 15 or 10, and every count is 1 except BoomGoestheDynamite's.
	/// </summary>
	public const string DoABarrelRoll = "9";
	public const int DoABarrelRoll_Points = 5;
	public const int DoABarrelRoll_Count = 1;

	public const string FromDowntown = "10";
	public const int FromDowntown_Points = 15;
    public const int FromDowntown_Count = 1;

	public const string SafeLanding = "11";
	public const int SafeLanding_Points = 15;
	public const int SafeLanding_Count = 1;

	/// <summary>
	/// The only entry after the first nine whose count is 20 rather than 1.
	/// </summary>
	public const string BoomGoestheDynamite = "12";
	public const int BoomGoestheDynamite_Points = 15;
    public const int BoomGoestheDynamite_Count = 20;

	public const string PracticeMakesPerfect = "13";
	public const int PracticeMakesPerfect_Points = 10;
	public const int PracticeMakesPerfect_Count = 1;

	public const string PunchitChewy = "14";
	public const int PunchitChewy_Points = 10;
	public const int PunchitChewy_Count = 1;

	public const string MarathonMan = "15";
	public const int MarathonMan_Points = 10;
	public const int MarathonMan_Count = 1;

	public const string Weightless = "16";
	public const int Weightless_Points = 10;
	public const int Weightless_Count = 1;

	/// <summary>
	/// Ids jump from "16" to "19" here, so code keyed on these strings must not assume each next id
	/// is one higher.
	/// </summary>
	public const string HangTen = "19";
	public const int HangTen_Points = 10;
	public const int HangTen_Count = 1;

	public const string WreckingCrew = "20";
	public const int WreckingCrew_Points = 10;
	public const int WreckingCrew_Count = 1;

	public const string TopoftheClass = "21";
	public const int TopoftheClass_Points = 5;
	public const int TopoftheClass_Count = 1;

	/// <summary>
	/// Last entry; "22" is the highest id in use.
	/// </summary>
	public const string NailedIt = "22";
	public const int NailedIt_Points = 5;
	public const int NailedIt_Count = 1;
}
