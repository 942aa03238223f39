using UnityEngine;

// The countries of one nation's campaign (MissionGenerator.regions[nation]):
// its own country, the countries it attacks and the countries it protects.
[System.Serializable]
public class NationCampaign
{
	public Country ourCountry;
	public Country[] attackCountries;
	public Country[] protectCountries;

	public Country GetOurCountry()
	{
		return ourCountry;
	}

	public Country GetAttackCountry()
	{
		return GetRandom(attackCountries);
	}

	public Country GetProtectCountry()
	{
		return GetRandom(protectCountries);
	}

	public Country[] GetAttackCountries()
	{
		if (attackCountries == null) return new Country[0];
		return attackCountries;
	}

	public Country[] GetProtectCountries()
	{
		if (protectCountries == null) return new Country[0];
		return protectCountries;
	}

	public Country GetCountryByID(int id)
	{
		if (ourCountry != null && ourCountry.countryID == id) return ourCountry;
		if (attackCountries != null)
			foreach (Country c in attackCountries)
				if (c != null && c.countryID == id) return c;
		if (protectCountries != null)
			foreach (Country c in protectCountries)
				if (c != null && c.countryID == id) return c;
		return null;
	}

	// a random country of the list; our own country when the list is empty
	Country GetRandom(Country[] list)
	{
		if (list == null || list.Length == 0) return ourCountry;
		Country c = list[Random.Range(0, list.Length)];
		if (c == null) return ourCountry;
		return c;
	}
}
