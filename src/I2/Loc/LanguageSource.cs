/*
 * Declares enums for spreadsheet update modes, input-device tags, plural categories and language
 * data state.
 */
using UnityEngine;
using RuntimeUnitTestToolkit;

namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode
	{
		None,
		Replace,
		Merge,
		AddNewTerms
	}

	public enum eTransTag_Input
	{
		Any,
		PC,
		Touch,
		VR,
		XBox,
		PS4,
		Controller
	}

	#region PluralHelpers
	public enum ePluralType
	{
		Zero,
		One,
		Two,
		Few,
		Many,
		Plural
	}

	#endregion

	#region Language Data Flags
	
	public enum eLanguageDataFlags
	{
		/// <summary>
		/// Each value is a distinct bit, so flags can be combined with bitwise OR.
		/// </summary>
		DISABLED		= 0x01,
		KEEP_LOADED 	= 0x02,
		NOT_LOADED		= 0x04,
	};

	#endregion
}
