/*
 * Checks helpers that need no scene: an AES round trip with a fixed key and IV, and whether its
 * Base64 form matches the raw bytes; the country-to-currency lookup and its dollar fallback; and
 * the kerning dictionary, both alone and inside a glyph.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The project's public helpers: encryption of the saved data, currencies, glyph kerning.</summary>
public class HelperTests : GameTest
{
	/// <summary>
	/// A fixed key and IV make the cipher deterministic, so the two encrypt calls can be compared.
	/// </summary>
	static readonly byte[] Key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
	static readonly byte[] IV = Enumerable.Range(1, 16).Select(i => (byte)(i * 3)).ToArray();

	[Fact]
	public void AesRoundTripsAndItsBase64FormCarriesTheSameBytes()
	{
		// The text mixes ASCII and Cyrillic, so the round trip also covers multi-byte characters.
		byte[] cipher = CryptoserviceAES.EncryptStringToBytes_Aes("gold=120; имя", Key, IV);
		Assert.Equal("gold=120; имя", CryptoserviceAES.DecryptStringFromBytes_Aes(cipher, Key, IV));
		Assert.Equal(Convert.ToBase64String(cipher), CryptoserviceAES.EncryptStringToString_Aes("gold=120; имя", Key, IV));
	}

	[Fact]
	public void CurrencyOfAListedCountryAndTheDollarForAnUnlistedOne()
	{
		Assert.Equal("RUB", CurrencyChanged.GetCurrencyOfISO3166("RU").code);
		Assert.Equal("USD", CurrencyChanged.GetCurrencyOfISO3166("AQ").code);
	}

	[Fact]
	public void SerializedDictionarySetsReplacesAndRemoves()
	{
		KerningDictionary pairs = new KerningDictionary();
		pairs.Set(65, 1.5f);
		// A second Set on the same key replaces the value, so removing 65 leaves one entry (86).
		pairs.Set(65, -0.5f);
		pairs.Set(86, 2f);
		Assert.Equal(-0.5f, pairs.Get(65));
		pairs.Remove(65);
		Assert.Equal(0f, pairs.Get(65));
		Assert.Equal(1, pairs.Count);
	}

	[Fact]
	public void GlyphKerningComesFromItsTableOrIsZero()
	{
		TGlyph glyph = new TGlyph(new UnityEngine.Rect(0, 0, 8, 8), 0, 0, 8);
		// A glyph with no kerning table returns 0, and so does a key missing from its table.
		Assert.Equal(0f, glyph.GetKerning(65));
		glyph.kerning = new KerningDictionary();
		glyph.kerning.Set(65, -1.25f);
		Assert.Equal(-1.25f, glyph.GetKerning(65));
		Assert.Equal(0f, glyph.GetKerning(66));
	}
}
