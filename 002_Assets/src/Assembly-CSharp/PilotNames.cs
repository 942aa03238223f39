/*
 * Builds a pilot's display name from lists of first names and family names for each nation, chosen
 * by Player's current nation. The id is split in two so that one number picks both names, and
 * wrapping by the list length keeps any non-negative id in range.
 */
using UnityEngine;

/// <summary>
/// First names and family names of pilots for each nation.
/// 
/// Dependent Code:
/// - Pilot.cs
/// - Player.cs
/// </summary> 

[System.Serializable]
public class PilotNames  {

	public static string GetName(int nameID)
	{
		string[] nn = nameEN;
		string[] ff = familyEN;
		switch (Player.GetNation ()) {
		// A nation that matches no case keeps the English lists set above.
		case (int)eNation.ger:	nn = nameGER; ff = familyGER;		break;
		case (int)eNation.en:	nn = nameEN; ff = familyEN;		break;
		case (int)eNation.rus:	nn = nameRUS; ff = familyRUS;		break;
		case (int)eNation.us:	nn = nameUS; ff = familyUS;		break;
		case (int)eNation.jap:	nn = nameJAP; ff = familyJAP;		break;
		}
		// Example with 123456 and the English lists (35 first names, 19 family names):
		// 123456/1000=123 and 123%35=18 gives Perry; 123456%1000=456 and 456%19=0 gives Smith.
		return nn [nameID/1000%nn.Length]+" "+ff [nameID%1000%ff.Length];
	}
	
	public static string[] nameEN = new string[] { "John", "Warren","Tom","Olaf","Adam","Chuck","Malcolm", "Malone", "Manley", "Manny", "Manuel",
		"Marcus", "Marlon", "Marlowe", "Marshal" , "Pace", "Patton", "Perce", "Perry", "Pete", "Palmer", "Patrick", "Paul",
		"Barnaby", "Baxter", "Bert", "Brad", "Bernard", "Buck", "Byron", "Wade", "Wilburn", "Wonston", "Wilbur", "Woody" };
	
	public static string[] familyEN = new string[] { "Smith","Abbe","Afton","Barnaby","Barnell","Brown","Jones","Williams","Taylor","Davies","Wilson","Evans",
		"Thomas","Johnson","Roberts","Walker","Wright","Thompson","Robinson"};
	
	/// <summary>
	/// Some first names appear twice in this list, which makes them more likely to be drawn.
	/// </summary>
	public static string[] nameGER = new string[] { "Ernst", "Friedrich", "Hans", "Heinrich", "Hermann", "Karl", "Otto", "Paul", "Walter", "Wilhelm" ,
		"Gerhard", "Günter", "Hans", "Heinz", "Helmut", "Herbert", "Karl", "Kurt", "Walter", "Werner", "Jörg", "Jürgen", "Klaus", "Uwe" };
	
	public static string[] familyGER = new string[] {
        "Kloss","Müller","Schmidt","Schneider","Fischer","Weber",
			"Alsdorf","Beck","Beckert","Beike","Behr","Dietze","Dimmig","Eggeman","Eicke","Eisenberg","Franz","Fenrich","Floss","Franke","Geist","Gerstman","Haisler","Hemker"
	};
	
	/// <summary>
	/// The US and Japanese lists are shorter, so those nations produce fewer distinct names.
	/// </summary>
	public static string[] nameUS = new string[] { "John", "Warren","Tom","Olaf","Adam","Chuck" };
	public static string[] familyUS = new string[] { "Smith","Abbe","Afton","Barnaby","Barnell","Brown","Barnhill" };

	public static string[] nameRUS = new string[] { "Alexander", "Anton","Oleg","Boris","Adam","Vasily", "Vlad","Vladimir" ,"Vitaly", 
		"Grigory", "Dmitry", "Yegor", "Ivan", "Ilia", "Kiril", "Lev", "Mikhail", "Nikita", "Nikolay", "Pavel", "Sergei" , "Timur", "Yury" };
	public static string[] familyRUS = new string[] { "Oniegin", "Sakashvili","Kuznetsov","Popov","Vasiliev","Petrov","Sokolov","Mikhailov","Danilow","Ivanov" };

	public static string[] nameJAP = new string[] { "Han", "Warren","Tom","Olaf","Adam","Chuck" };
	public static string[] familyJAP = new string[] { "Smith","Abbe","Afton","Barnaby","Barnell","Brown","Barnhill" };

}
