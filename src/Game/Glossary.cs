/*
 * Finds glossary terms in display text and wraps each match in a glossary link carrying the
 * entry's ID. BuildEntries indexes every glossary entry by its localized term, keeps non-redirect
 * entries over redirects when two terms clash, and orders the terms so that longer ones are tried
 * first. AddUrlTags scans the text one character at a time. It skips existing links and markup
 * tags, honours nested <g> and <xg> regions, and matches only at word boundaries. Results can be
 * cached per text and parameter set until a language change clears the cache and rebuilds the
 * index. StripGlossaryUrlTags removes glossary link tags but keeps their inner text.
 */
#region

using System;
using System.Xml.Linq;
using Onyx;
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

#endregion



namespace Game
{
	/// <summary>
	/// Cache key for AddUrlTags results, made of the original input text and the parameters used.
	/// Two keys are equal only when both parts match.
	/// </summary>
	public struct GlossaryCacheKey : IEquatable<GlossaryCacheKey>
	{
		public string BaseString;
		public GlossaryInsertParams Params;

		public GlossaryCacheKey( string str, GlossaryInsertParams insertParams )
		{
			BaseString = str;
			Params = insertParams;
		}

		public override int GetHashCode()
		{
			// Scaling the params hash makes keys with the same text but different params spread
			// apart. Overflow wraps in the default unchecked context.
			return BaseString.GetHashCode() + Params.GetHashCode() * 51;
		}

		public override bool Equals( object obj )
		{
			return obj is GlossaryCacheKey && Equals( (GlossaryCacheKey)obj );
		}

		public bool Equals( GlossaryCacheKey other )
		{
			return other.BaseString == BaseString && other.Params == Params;
		}

		public static bool operator ==( GlossaryCacheKey a, GlossaryCacheKey b ) { return a.Equals( b ); }
		public static bool operator !=( GlossaryCacheKey a, GlossaryCacheKey b ) { return !a.Equals( b ); }
	}

	/// <summary>
	/// Selects which glossary meta categories may be linked, one entry to skip, and the UseCache
	/// and FirstOnly behaviour of AddUrlTags.
	/// </summary>
	public struct GlossaryInsertParams : IEquatable<GlossaryInsertParams>
	{
		public GlossaryMetaCategory UseCategories;
		public GlossaryEntryGameData Ignored;
		public GlossaryReplaceFlags Flags;

		/// <summary>
		/// Sets the low 16 bits, so the category mask test in AddUrlTags passes for any meta
		/// category within them.
		/// </summary>
		public const GlossaryMetaCategory AllCategories = (GlossaryMetaCategory)0xFFFF;
		public static GlossaryInsertParams ForAll = ForCategories( AllCategories, 0 );
		public static GlossaryInsertParams ForAllCached = ForCategories( AllCategories, GlossaryReplaceFlags.UseCache );
		public static GlossaryInsertParams ForMechanics = ForCategories( GlossaryMetaCategory.Mechanics, 0 );
		public static GlossaryInsertParams ForMechanicsCached = ForCategories( GlossaryMetaCategory.Mechanics, GlossaryReplaceFlags.UseCache );
		/// <summary>
		/// The Lore presets add FirstOnly, so each lore term is linked only at its first occurrence
		/// in a text, outside forced-inclusion regions.
		/// </summary>
		public static GlossaryInsertParams ForLore = ForCategories( GlossaryMetaCategory.Lore, GlossaryReplaceFlags.FirstOnly );
		public static GlossaryInsertParams ForLoreCached = ForCategories( GlossaryMetaCategory.Lore, GlossaryReplaceFlags.UseCache | GlossaryReplaceFlags.FirstOnly );
		public static GlossaryInsertParams ForAllFirstOnly = ForCategories( AllCategories, GlossaryReplaceFlags.FirstOnly );

		public static GlossaryInsertParams ForCategories( GlossaryMetaCategory categories, GlossaryReplaceFlags flags )
		{
			// Ignored is set to GlossaryEntryGameData.Empty rather than left null, because
			// AddUrlTags reads config.Ignored.ID for every candidate.
			return new GlossaryInsertParams { UseCategories = categories, Ignored = GlossaryEntryGameData.Empty, Flags = flags };
		}

		/// <summary>
		/// Lets every category through but never links the given entry.
		/// </summary>
		public static GlossaryInsertParams Ignore( GlossaryEntryGameData ignore, GlossaryReplaceFlags flags )
		{
			return new GlossaryInsertParams { UseCategories = AllCategories, Ignored = ignore, Flags = flags };
		}

		public bool Equals( GlossaryInsertParams other )
		{
			return (UseCategories == other.UseCategories) && (Ignored == other.Ignored) && (Flags == other.Flags);
		}

		public override bool Equals( object obj )
		{
			return obj is GlossaryInsertParams && Equals( (GlossaryInsertParams)obj );
		}

		public static bool operator ==( GlossaryInsertParams a, GlossaryInsertParams b ) { return a.Equals( b ); }
		public static bool operator !=( GlossaryInsertParams a, GlossaryInsertParams b ) { return !a.Equals( b ); }

		public override int GetHashCode()
		{
			return UseCategories.GetHashCode() + Ignored.GetHashCode() * 13 + Flags.GetHashCode() * 31;
		}
	}

	public class Glossary : OnyxBehavior
	{
		/// <summary>
		/// Loaded from ResourceManager on first access and never reloaded afterwards. Language
		/// changes rebuild the index from this same list.
		/// </summary>
		private static List<GlossaryEntryGameData> s_glossaryEntries;
		public static List<GlossaryEntryGameData> GlossaryEntries
		{
			get
			{
				if (s_glossaryEntries == null)
				{
					s_glossaryEntries = new List<GlossaryEntryGameData>();
					ResourceManager.GetGameDataObjects( s_glossaryEntries );
				}

				return s_glossaryEntries;
			}
		}

		/// <summary>
		/// Maps each indexed term to the entry that owns it. BuildEntries uses it to detect
		/// clashing terms.
		/// </summary>
		private static Dictionary<string, GlossaryEntryGameData> s_entriesByString = new Dictionary<string, GlossaryEntryGameData>();

		/// <summary>
		/// Captures an entry's term in the current language at build time, so it must be rebuilt
		/// whenever the language changes.
		/// </summary>
		private struct EntryData
		{
			public readonly GlossaryEntryGameData GameData;
			public readonly string TargetString;

			public EntryData( GlossaryEntryGameData gameData )
			{
				GameData = gameData;
				TargetString = gameData.GetTerm();
			}

			public override string ToString()
			{
				return TargetString;
			}
		}

		/// <summary>
		/// The candidate list AddUrlTags walks at each position, in BuildEntries' sorted order.
		/// </summary>
		private static List<EntryData> s_entryData = new List<EntryData>();

		/// <summary>
		/// Holds only results produced with UseCache. It is cleared on language change because the
		/// cached strings contain terms in the old language.
		/// </summary>
		private static Dictionary<GlossaryCacheKey, string> s_cachedResults = new Dictionary<GlossaryCacheKey, string>();

		/// <summary>
		/// Text inside &lt;g&gt; is linked even outside the configured categories and past
		/// FirstOnly. Text inside &lt;xg&gt; is never linked. AddUrlTags leaves these tags in its
		/// output.
		/// </summary>
		public const string InclusionTagStart = "<g>";
		public const string InclusionTagEnd = "</g>";
		public const string ExclusionTagStart = "<xg>";
		public const string ExclusionTagEnd = "</xg>";

		/// <summary>
		/// Nesting stack of glossary regions; true marks &lt;g&gt; and false marks &lt;xg&gt;, and
		/// the top decides. It is shared static state that each AddUrlTags call resets.
		/// </summary>
		private static Stack<bool> s_includeStack = new Stack<bool>();
		/// <summary>
		/// Entries already linked during the current AddUrlTags call, checked only for FirstOnly.
		/// </summary>
		private static HashSet<GlossaryEntryGameData> s_usedEntries = new HashSet<GlossaryEntryGameData>();


		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			BuildEntries();

			StringTableManager.OnLanguageChanged += OnLanguageChanged;
		}

		protected override void OnyxDestroy()
		{
			StringTableManager.OnLanguageChanged -= OnLanguageChanged;

			base.OnyxDestroy();
		}

		private void OnLanguageChanged( Language lang )
		{
			// The cache is cleared first so that no result holding old-language terms survives the
			// rebuild.
			s_cachedResults.Clear();

			BuildEntries();
		}

		/// <summary>
		/// Clashes are found by a linear scan over the existing keys, because case sensitivity
		/// depends on both entries involved. A dictionary comparer can't express that, so the build
		/// is quadratic in the number of entries.
		/// </summary>
		private static void BuildEntries()
		{
			s_entriesByString.Clear();
			s_entryData.Clear();

			foreach (GlossaryEntryGameData entry in GlossaryEntries)
			{
				EntryData thisEntryData = new EntryData( entry );

				string foundKey = null;
				foreach (var entryByString in s_entriesByString)
				{
					// The comparison is case sensitive if either of the two entries asks for it.
					bool caseSensitive = entry.CaseSensitive || entryByString.Value.CaseSensitive;
					if (entryByString.Key.Equals( thisEntryData.TargetString, caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase ))
					{
						foundKey = entryByString.Key;
						break;
					}
				}

				if (foundKey != null)
				{
					// A redirect never takes a term that is already owned; the existing entry
					// keeps it.
					if (entry.IsRedirect)
					{
						continue;
					}
					else if (s_entriesByString[foundKey].IsRedirect)
					{
						GlossaryEntryGameData redirect = s_entriesByString[foundKey];
						// A real entry displaces a redirect that holds its term. The replacement
						// is made in both the list and the dictionary so they stay in step, and
						// the key keeps its original casing.
						s_entryData[s_entryData.FindIndex( d => d.GameData == redirect )] = thisEntryData;
						s_entriesByString[foundKey] = entry;
					}
					else if (!string.IsNullOrEmpty( thisEntryData.TargetString ) && entry.AutomaticallyAddLinks)
					{
						{
							if (!string.IsNullOrEmpty( thisEntryData.TargetString ))
							{
								// Two non-redirect entries share a term; the one built first keeps
								// it. For example, case-insensitive entries for "Stamina" and
								// "stamina" raise this warning, but only when the later one
								// auto-links.
								UIDebug.LogOnScreenWarning( "Duplicate glossary entry '" + thisEntryData.TargetString + "' in entries '" + entry.DebugName + "' and '" + s_entriesByString[foundKey].DebugName + "'.", UIDebug.Department.Design, 10.0f );
							}
						}
					}

					// Every clashing entry stops here, whatever the branch above, so only the
					// first owner of each term is indexed.
					continue;
				}
				else
				{
					s_entriesByString.Add( thisEntryData.TargetString, entry );
					s_entryData.Add( thisEntryData );
				}
			}

			// Reversing the term-length comparison puts longer terms first, so "Fire Arrow" is
			// tried before "Fire" at the same position.
			s_entryData.Sort( ComparisonUtility.ReverseComparison<EntryData>( CompareEntryDataLength ) );
		}

		static int CompareEntryDataLength( EntryData a, EntryData b )
		{
			return Onyx.StringUtility.CompareLength( a.TargetString, b.TargetString );
		}

		public static GlossaryEntryGameData GetEntry( string id, bool allowRedirect )
		{
			// If a GUID-like string fails to parse, the exception is swallowed and the lookup
			// falls back to the debug name. A parsed GUID with no matching entry returns that null
			// result without trying the name.
			if (StringUtility.LooksLikeGuid( id ))
			{
				try
				{
					Guid guid = new Guid( id );
					return GetEntryById( guid, allowRedirect );
				}
				catch (Exception)
				{
				}
			}

			return GetEntryByDebugName( id, allowRedirect );
		}

		public static GlossaryEntryGameData GetEntryById( Guid id, bool allowRedirect )
		{
			GlossaryEntryGameData entry = ResourceManager.GetGameDataObject<GlossaryEntryGameData>( id );
			if (allowRedirect)
			{
				entry = FollowRedirects( entry );
			}

			return entry;
		}

		public static GlossaryEntryGameData GetEntryByDebugName( string name, bool allowRedirect )
		{
			// Debug names are compared case-insensitively with the invariant culture, and the
			// first match is returned.
			GlossaryEntryGameData entry = ResourceManager.GetFirstGameDataObject<GlossaryEntryGameData>( obj => obj.DebugName.Equals( name, StringComparison.InvariantCultureIgnoreCase ) );
			if (allowRedirect)
			{
				entry = FollowRedirects( entry );
			}

			return entry;
		}

		/// <summary>
		/// Follows a single hop only, so a redirect pointing to another redirect returns the second
		/// one. A redirect with no linked entries, or a null entry, is returned unchanged.
		/// </summary>
		public static GlossaryEntryGameData FollowRedirects( GlossaryEntryGameData entry )
		{
			if (entry != null && entry.IsRedirect && entry.LinkedEntries.Count > 0)
			{
				entry = entry.LinkedEntries[0];
			}
			return entry;
		}

		public static string AddUrlTags( string text )
		{
			return AddUrlTags( text, GlossaryInsertParams.ForAll );
		}

		public static string AddUrlTags( string text, GlossaryInsertParams config )
		{
			// The value that a <g> tag pushes, so a top-of-stack equal to it marks a
			// forced-inclusion region.
			const bool includeByDefault = true;

			string cached;
			if ((config.Flags & GlossaryReplaceFlags.UseCache) != 0 && s_cachedResults.TryGetValue( new GlossaryCacheKey( text, config ), out cached ))
			{
				return cached;
			}


			string newString = text;
			// Builds the index on demand if no Glossary component has built it yet.
			if (s_entryData.Count == 0)
			{
				BuildEntries();
			}

			s_includeStack.Clear();
			s_usedEntries.Clear();
			
			int linksFound = 0;	// Count the number of links found so we can avoid messing with existing links
			bool searchForEndOfTag = false;
			bool foundLastChar = true;
			for (int i = 0; i < newString.Length; i++)
			{
				// Inside an existing link nothing is matched. linksFound counts nested opens until
				// the matching close tags.
				if (linksFound > 0)
				{
					if (newString[i] == TextTagging.UrlCloseStart[0] && StringUtility.EqualsAt(newString, TextTagging.UrlCloseStart, i, true))
					{
						linksFound--;
						i += TextTagging.UrlCloseStart.Length - 1;
					}
					continue;
				}

				// The link's '<' is consumed here without setting searchForEndOfTag, so the rest
				// of the open tag is skipped by the linksFound branch above.
				if (newString[i] == TextTagging.UrlOpenStart[0] && StringUtility.EqualsAt(newString, TextTagging.UrlOpenStart, i, true))
				{
					linksFound++;
					continue;
				}

				if (searchForEndOfTag)
				{
					// after the open < we don't search for glossary strings until we finish looking for the close >
					if (newString[i] == '>')
					{
						searchForEndOfTag = false;
					}
					continue;
				}

				// Every '<' starts a tag to skip. Glossary region tags are matched
				// case-insensitively.
				if (newString[i] == '<')
				{
					searchForEndOfTag = true;

					if (StringUtility.EqualsAt(newString, InclusionTagStart, i, true))
					{
						s_includeStack.Push( true );
					}
					else if (StringUtility.EqualsAt(newString, InclusionTagEnd, i, true))
					{
						// The stack is popped whenever it is non-empty, even on a mismatch, so
						// nesting stays consistent after the error is logged.
						if (s_includeStack.Count == 0 || !s_includeStack.Pop())
						{
							Debug.LogError( "Mismatched glossary inclusion close tag at index " + i + "." );
						}
					}
					else if (StringUtility.EqualsAt(newString, ExclusionTagStart, i, true))
					{
						s_includeStack.Push( false );
					}
					else if (StringUtility.EqualsAt(newString, ExclusionTagEnd, i, true))
					{
						if (s_includeStack.Count == 0 || s_includeStack.Pop())
						{
							Debug.LogError( "Mismatched glossary exclusion close tag at index " + i + "." );
						}
					}
				}
				else
				{
					// if the previous character was a word boundary (not including dash)
					// we test if this is the start of a glossary string
					bool lastCharWasWordBoundary = foundLastChar;
					// This character's boundary state applies to the next character. Characters
					// inside tags never update it, so a word right after a tag counts as starting
					// fresh only if the character before the tag was a boundary. The start of the
					// text counts as a boundary.
					foundLastChar = Char.IsWhiteSpace( newString[ i ] ) || Char.IsPunctuation( newString[ i ] ) || newString[ i ] == '>';

					if (!lastCharWasWordBoundary)
					{
						continue;
					}

					if (s_includeStack.Count > 0 && !s_includeStack.Peek())
					{
						continue;
					}

					// Forced inclusion bypasses only the FirstOnly and category filters.
					// Visibility, AutomaticallyAddLinks and the ignored entry still apply.
					bool forcesInclusion = ( s_includeStack.Count > 0 && s_includeStack.Peek() == includeByDefault );

					// The first entry that matches in the sorted order wins, and the break below
					// stops the search.
					for (int dataIdx = 0; dataIdx < s_entryData.Count; ++dataIdx)
					{
						EntryData thisEntryData = s_entryData[dataIdx];

						if (string.IsNullOrEmpty( thisEntryData.TargetString ))
						{
							continue;
						}

						if (!thisEntryData.GameData.AutomaticallyAddLinks)
						{
							continue;
						}
						if (!forcesInclusion && (config.Flags & GlossaryReplaceFlags.FirstOnly) != 0 && s_usedEntries.Count > 0 && s_usedEntries.Contains( thisEntryData.GameData ))
						{
							continue;
						}

						if (!thisEntryData.GameData.IsVisible)
						{
							continue;
						}

						if (thisEntryData.GameData.ID == config.Ignored.ID)
						{
							continue;
						}

						if (!forcesInclusion && ( thisEntryData.GameData.Category.GlossaryCategoryComponent.MetaCategory & config.UseCategories ) == 0)
						{
							continue;
						}

						// The match is case-insensitive unless the entry is case sensitive.
						if (StringUtility.EqualsAt( newString, thisEntryData.TargetString, i, !thisEntryData.GameData.CaseSensitive ))
						{
							// For the end of a tag, we simply need to check the character right after the end if it is whitespace

							int charAfterTagIndex = i + thisEntryData.TargetString.Length;
							// End boundary check: the match must be followed by whitespace,
							// punctuation, '<' or the end of the text. For example, in "Fires" the
							// term "Fire" ends at index 4, where 's' fails this test.
							if (charAfterTagIndex < newString.Length && !Char.IsWhiteSpace( newString[ charAfterTagIndex ] ) && !Char.IsPunctuation( newString[ charAfterTagIndex ] ) && newString[ charAfterTagIndex ] != '<')
							{
								continue;
							}

							// The visible link text keeps the casing found in the input, not the
							// entry's term.
							string insertString = TextTagging.CreateLinkText( TextTagging.LinkProtocol.Glossary, thisEntryData.GameData.ID.ToString(), newString.Substring( i, thisEntryData.TargetString.Length ) );
							newString = newString.Remove( i, thisEntryData.TargetString.Length );
							newString = newString.Insert( i, insertString );

							int newLength = insertString.Length;
							// Moving i to the last inserted character makes the loop resume just
							// after the link, so its contents are never rescanned.
							i = i + newLength - 1;

							s_usedEntries.Add( thisEntryData.GameData );
							break;
						}
					}
				}
			}

			if ((config.Flags & GlossaryReplaceFlags.UseCache) != 0)
			{
				// The key uses the original input text, matching the lookup at the top. The key
				// cannot already exist here, because the lookup missed.
				s_cachedResults.Add( new GlossaryCacheKey( text, config ), newString );
			}

			return newString;
		}

		/// <summary>
		/// Null input returns null. foundGlossary records whether the last link opened was a
		/// glossary one, so only close tags of glossary links are removed and other links survive
		/// intact.
		/// </summary>
		public static string StripGlossaryUrlTags( string text )
		{
			if (text != null)
			{
				const string UrlStartTag = "link=\"glossary://";

				bool foundGlossary = false;
				for (int i = 0; i < text.Length; i++)
				{
					if (text[ i ] == '<')
					{
						// The start tag text is compared from the character after '<'.
						bool foundStart = StringUtility.EqualsAt( text, UrlStartTag, i + 1, true );
						bool foundClose = StringUtility.EqualsAt( text, TextTagging.UrlCloseStart, i, true );

						if (foundStart || (foundClose && foundGlossary != false))
						{
							// Removes everything from '<' through the next '>'. If no '>' follows,
							// nothing is removed.
							for (int k = i; k < text.Length; k++)
							{
								if (text[ k ] == '>')
								{
									// The next character now sits at i, so it is checked again.
									text = text.Remove( i, k - i + 1 );
									i--;
									break;
								}
							}
						}

						if (foundStart)
						{
							foundGlossary = true;
						}
						else if (foundClose)
						{
							foundGlossary = false;
						}
					}
				}
			}

			return text;
		}
	}
}
