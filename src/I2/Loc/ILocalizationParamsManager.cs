/*
 * Declares the shared contracts: a lookup that turns a parameter name into its string value, a
 * typed loader for Unity objects from a bundle path, auto-translation flags, and a query record
 * holding source text, its language code, target codes and results.
 */
using UnityEngine;

namespace I2.Loc
{
	#region ILocalizationParamsManager
	public interface ILocalizationParamsManager
	{
		string GetParameterValue ( string Param );
	}
	#endregion
	
	#region IResourceManager_Bundles
	public interface IResourceManager_Bundles
	{
		T LoadFromBundle<T>( string path ) where T : UnityEngine.Object;
	}

	#endregion
	#region TranslationQuery, TranslationFlag
	// Translation Service
	[System.Flags]
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 2,
		/// <summary>
		/// 0xFF sets every bit of the byte, so it includes both Normal and Touch.
		/// </summary>
		AutoTranslated_All = 0xFF,
	}
	public struct TranslationQuery
	{
		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;
		public string[] Results;
	};
	#endregion
}
