/*
 * Checks how the glossary turns terms into links on a scene from MainScene.Build, whose glossary
 * holds two entries: one for Fire and one for Fire Ward. Each test passes text through AddUrlTags,
 * compares the result with links built by Link, and checks that StripGlossaryUrlTags gives back
 * the plain text.
 */
using System;
using Game;
using Game.GameData;
using Host;
using Onyx;
using Xunit;

namespace Tests.World
{
	public class GlossaryTests
	{
		private const string FireID = "31f7f050-8d37-466b-9469-026926fd97bf";
		private const string FireWardID = "231c2865-8aff-4ed0-8278-75b10cf3adc0";

		/// <summary>
		/// Builds the expected markup with the same TextTagging call the glossary uses, so the
		/// assertions don't depend on the tag format.
		/// </summary>
		private static string Link(string id, string text)
		{
			return TextTagging.CreateLinkText(TextTagging.LinkProtocol.Glossary, id, text);
		}

		[Fact]
		public void LinksTheLongestWholeTermOnce()
		{
			MainScene scene = MainScene.Build();
			Assert.NotNull(scene.Glossary);
			Assert.Equal(2, Glossary.GlossaryEntries.Count);
			// The longer entry wins: "Fire Ward" is linked as one term, and "Fireball" is left
			// alone even though it starts with Fire.
			string once = Glossary.AddUrlTags("Fire Ward and Fireball");
			Assert.Equal(Link(FireWardID, "Fire Ward") + " and Fireball", once);
			// Tagging text that already holds the link changes nothing.
			Assert.Equal(once, Glossary.AddUrlTags(once));
			Assert.Equal(Link(FireID, "Fire") + ", Fire", Glossary.AddUrlTags("Fire, Fire", GlossaryInsertParams.ForAllFirstOnly));
			// Lowercase "fire" still links, and so does the term inside g tags. The occurrences
			// inside xg and i tags stay plain text.
			string linked = Glossary.AddUrlTags("fire, <xg>Fire</xg> <i>Fire</i> and <g>Fire</g>", GlossaryInsertParams.ForAllFirstOnly);
			Assert.Equal(Link(FireID, "fire") + ", <xg>Fire</xg> <i>Fire</i> and <g>" + Link(FireID, "Fire") + "</g>", linked);
			Assert.Equal("fire, <xg>Fire</xg> <i>Fire</i> and <g>Fire</g>", Glossary.StripGlossaryUrlTags(linked));
		}

		[Fact]
		public void CategoriesAndTheIgnoredEntryAreLeftUnlinked()
		{
			MainScene scene = MainScene.Build();
			GlossaryEntryGameData fire = Glossary.GetEntry(FireID, true);
			// Under ForLore, or with the fire entry passed to Ignore, "Fire" stays unlinked.
			Assert.Equal("Fire", Glossary.AddUrlTags("Fire", GlossaryInsertParams.ForLore));
			Assert.Equal("Fire", Glossary.AddUrlTags("Fire", GlossaryInsertParams.Ignore(fire, 0)));
			// The entry is also found by the key "glossary fire", while an unknown Guid gives
			// null.
			Assert.Same(fire, Glossary.GetEntry("glossary fire", false));
			Assert.Null(Glossary.GetEntry(Guid.NewGuid().ToString(), false));
		}

		[Fact]
		public void ALanguageChangeLinksTheNewTermsAndDropsTheCachedLinks()
		{
			MainScene scene = MainScene.Build();
			// The cached mode links Fire in the default language. After the switch it no longer
			// does, and the default mode links the French names of both entries instead.
			Assert.Equal(Link(FireID, "Fire"), Glossary.AddUrlTags("Fire", GlossaryInsertParams.ForAllCached));
			try
			{
				StringTableManager.SetLanguage(new Language("French", "fr"));
				Assert.Equal("Fire", Glossary.AddUrlTags("Fire", GlossaryInsertParams.ForAllCached));
				Assert.Equal(Link(FireWardID, "Garde du feu") + " et " + Link(FireID, "Feu"), Glossary.AddUrlTags("Garde du feu et Feu"));
			}
			finally
			{
				// Setting the language back to null in finally keeps French from carrying into
				// other tests if an assertion fails.
				StringTableManager.SetLanguage(null);
			}
		}

		[Fact]
		public void StrippingAdjacentLinksKeepsOnlyTheirText()
		{
			// Adjacent links each collapse to their inner text, and other markup around a link is
			// kept.
			Assert.Equal("AB", Glossary.StripGlossaryUrlTags("<link=\"glossary://a\">A</link><link=\"glossary://b\">B</link>"));
			Assert.Equal("<b>A</b>", Glossary.StripGlossaryUrlTags("<b><link=\"glossary://a\">A</link></b>"));
		}
	}
}
