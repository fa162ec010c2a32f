/*
 * Resolves a two-letter country code to a currency record that holds its code, a rate against the
 * US dollar and a display sign. Both lookup tables start as null and are built together by
 * InitCurrencys the first time either property is read. GetCurrencyOfISO3166 maps the country to a
 * currency code and then the code to its record. Any country not in the table falls back to the
 * USD record.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CurrencyChanged 
{
	#region Member
	
	/// <summary>
	/// Maps a country code to a currency code. Several eurozone countries map to the same "EUR".
	/// </summary>
	static Dictionary<string, string>  currencysCountry;
	/// <summary>
	/// Maps a currency code to its shared CurrencyData instance, including "USD", which no country
	/// maps to directly.
	/// </summary>
	static Dictionary<string, CurrencyData>  currencysData;
	
	/// <summary>
	/// Reading either property can trigger InitCurrencys, which replaces both dictionaries at once.
	/// </summary>
	static Dictionary<string, string> CurrencysCountry
	{
		get
		{
			if(currencysCountry == null)
				InitCurrencys();
			
			return currencysCountry;
		}
	}
	
	static Dictionary<string, CurrencyData> CurrencysData
	{
		get
		{
			if(currencysData == null)
				InitCurrencys();
			
			return currencysData;
		}
	}
	
	#endregion
	
	#region Methods
	
	/// <summary>
	/// Keys are matched exactly by the dictionary's default comparer, so "de" does not match "DE".
	/// For example, "FR" maps to "EUR" and returns the record with rate 1.1266 and sign €, while
	/// "US" or "XX" returns the USD record. A null location makes ContainsKey throw
	/// ArgumentNullException.
	/// </summary>
	public static CurrencyData GetCurrencyOfISO3166(string location)
	{
		if(CurrencysCountry.ContainsKey(location))
		{
			// Every currency code in the country table needs an entry in the data table, or this
			// indexer throws KeyNotFoundException.
			return CurrencysData[CurrencysCountry[location]];
		}
		return CurrencysData["USD"];
	}
	
	#endregion
	
	#region Service Methods
	
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each country and each currency code may be
	/// listed only once.
	/// </summary>
	static void InitCurrencys()
	{
		currencysCountry = new Dictionary<string, string>();
		currencysCountry.Add("RU", "RUB");
		currencysCountry.Add("CA", "CAD");
		currencysCountry.Add("GB", "GBP");
		currencysCountry.Add("IE", "EUR");
		currencysCountry.Add("BR", "BRL");
		currencysCountry.Add("HU", "HUF");
		currencysCountry.Add("DK", "DKK");
		currencysCountry.Add("IL", "ILS");
		currencysCountry.Add("IN", "INR");
		currencysCountry.Add("ID", "IDR");
		currencysCountry.Add("CN", "CNY");
		currencysCountry.Add("MY", "MYR");
		currencysCountry.Add("MX", "MXN");
		currencysCountry.Add("NZ", "NZD");
		currencysCountry.Add("NO", "NOK");
		currencysCountry.Add("PK", "PKR");
		currencysCountry.Add("PL", "PLN");
		currencysCountry.Add("SG", "SGD");
		currencysCountry.Add("TW", "TWD");
		currencysCountry.Add("TH", "THB");
		currencysCountry.Add("TR", "TRY");
		currencysCountry.Add("PH", "PHP");
		currencysCountry.Add("CZ", "CZK");
		currencysCountry.Add("CL", "CLP");
		currencysCountry.Add("SE", "SEK");
		currencysCountry.Add("CH", "CHF");
		currencysCountry.Add("ZA", "ZAR");
		currencysCountry.Add("JP", "JPY");
		currencysCountry.Add("AT", "EUR");
		currencysCountry.Add("BE", "EUR");
		currencysCountry.Add("GR", "EUR");
		currencysCountry.Add("DE", "EUR");
		currencysCountry.Add("ES", "EUR");
		currencysCountry.Add("IT", "EUR");
		currencysCountry.Add("CY", "EUR");
		currencysCountry.Add("LV", "EUR");
		currencysCountry.Add("LT", "EUR");
		currencysCountry.Add("LU", "EUR");
		currencysCountry.Add("MT", "EUR");
		currencysCountry.Add("NL", "EUR");
		currencysCountry.Add("PT", "EUR");
		currencysCountry.Add("SK", "EUR");
		currencysCountry.Add("SI", "EUR");
		currencysCountry.Add("FI", "EUR");
		currencysCountry.Add("FR", "EUR");
		currencysCountry.Add("EE", "EUR");
		
		currencysData = new Dictionary<string, CurrencyData>();
		
		CurrencyData cD;
		
		// The rates are scaled so that USD is 1. A rate above 1, as for EUR, GBP and CHF, marks a
		// unit worth more than a dollar, and 100 RUB at 0.0181 equals 1.81 dollars.
		cD = new CurrencyData("USD", 1f, "$");  // стартовая валюта
		
		currencysData.Add("USD", cD);
		
		cD = new CurrencyData("EUR", 1.1266f, "€");
		
		currencysData.Add("EUR", cD);
		
		cD = new CurrencyData("CAD", 0.81179f, "C$");
		
		currencysData.Add("CAD", cD);
		
		cD = new CurrencyData("GBP", 1.5561f, "£");
		
		currencysData.Add("GBP", cD);
		
		cD = new CurrencyData("HUF", 0.00361f, "Ft");
		
		currencysData.Add("HUF", cD);
		
		cD = new CurrencyData("BRL", 0.32056f, "R$");
		
		currencysData.Add("BRL", cD);
		
		cD = new CurrencyData("DKK", 0.15101f, "kr");
		
		currencysData.Add("DKK", cD);
		
		cD = new CurrencyData("ILS", 0.2601f, "NIS");
		
		currencysData.Add("ILS", cD);
		
		cD = new CurrencyData("INR", 0.0156f, "Rs");
		
		currencysData.Add("INR", cD);
		
		// This rate is written as a fraction and evaluates to 0.00008.
		cD = new CurrencyData("IDR", 8f/100000f, "Rp");
		
		currencysData.Add("IDR", cD);
		
		cD = new CurrencyData("CNY", 0.16109f, "¥");
		
		currencysData.Add("CNY", cD);
		
		cD = new CurrencyData("MYR", 0.26673f, "RM");
		
		currencysData.Add("MYR", cD);
		
		// Several currencies share a sign such as "$", "kr", "¥" or "Rs", so only code tells them
		// apart.
		cD = new CurrencyData("MXN", 0.06491f, "$");
		
		currencysData.Add("MXN", cD);
		
		cD = new CurrencyData("NZD", 0.6983f, "$");
		
		currencysData.Add("NZD", cD);
		
		cD = new CurrencyData("RUB", 0.0181f, "р.");
		
		currencysData.Add("RUB", cD);
		
		cD = new CurrencyData("NOK", 0.12883f, "kr");
		
		currencysData.Add("NOK", cD);
		
		cD = new CurrencyData("PKR", 0.00983f, "Rs");
		
		currencysData.Add("PKR", cD);
		
		cD = new CurrencyData("PLN", 0.27173f, "zł");
		
		currencysData.Add("PLN", cD);
		
		cD = new CurrencyData("SGD", 0.74417f, "S$");
		
		currencysData.Add("SGD", cD);
		
		cD = new CurrencyData("TWD", 0.03232f, "NT$");
		
		currencysData.Add("TWD", cD);
		
		cD = new CurrencyData("THB", 0.02974f, "B");
		
		currencysData.Add("THB", cD);
		
		cD = new CurrencyData("TRY", 0.36949f, "TL");
		
		currencysData.Add("TRY", cD);
		
		cD = new CurrencyData("PHP", 0.02207f, "P");
		
		currencysData.Add("PHP", cD);
		
		cD = new CurrencyData("CZK", 0.04132f, "Kč");
		
		currencysData.Add("CZK", cD);
		
		cD = new CurrencyData("CLP", 0.00158f, "$");
		
		currencysData.Add("CLP", cD);
		
		cD = new CurrencyData("SEK", 0.12225f, "kr");
		
		currencysData.Add("SEK", cD);
		
		cD = new CurrencyData("CHF", 1.07638f, "Fr");
		
		currencysData.Add("CHF", cD);
		
		cD = new CurrencyData("ZAR", 0.08078f, "R");
		
		currencysData.Add("ZAR", cD);
		
		cD = new CurrencyData("JPY",  0.00811f, "¥");
		
		currencysData.Add("JPY", cD);
	}
	
	#endregion
}

/// <summary>
/// Lookups return the stored instance itself, so changing one of these public fields changes every
/// later lookup of that currency.
/// </summary>
public class CurrencyData
{
	public string code; // код ISO валюты
	public float currencyToDollars; // курс к доллару
	public string mark; // знак
	
	public CurrencyData(string code, float currencyToDollars, string mark)
	{
		this.code = code;
		this.currencyToDollars = currencyToDollars;
		this.mark = mark;
	}
}
