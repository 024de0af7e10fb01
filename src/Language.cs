/*
 * Thirteen string constants naming languages; each value is spelled exactly like its field name,
 * so code can compare or store a language as plain text.
 */
using UnityEngine;

public class Language
{
	public const string English = "English";
	public const string ChineseSimplified = "ChineseSimplified";
	public const string ChineseTraditional = "ChineseTraditional";
	public const string Korean = "Korean";
	public const string Arabic = "Arabic";
	public const string French = "French";
	public const string German = "German";
	public const string Spanish = "Spanish";
	public const string Russian = "Russian";
	public const string Italian = "Italian";
	public const string Japanese = "Japanese";
	public const string Portuguese = "Portuguese";
	public const string Dutch = "Dutch";
}
