// Replacement for the Anti-Cheat Toolkit's obscured value types: each keeps the crypto key that new values are
// encrypted with (SetNewCryptoKey, the member the game calls).
namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Each of these stub structs holds only a static key and its setter, whereas the toolkit's
	/// obscured types also store an encrypted value and convert to and from the plain type.
	/// </summary>
	public struct ObscuredBool { public static byte cryptoKey = 215; public static void SetNewCryptoKey(byte newKey) { cryptoKey = newKey; } }
	public struct ObscuredByte { public static byte cryptoKey = 244; public static void SetNewCryptoKey(byte newKey) { cryptoKey = newKey; } }
	public struct ObscuredChar { public static char cryptoKey = '\x2014'; public static void SetNewCryptoKey(char newKey) { cryptoKey = newKey; } }
	public struct ObscuredSByte { public static sbyte cryptoKey = 112; public static void SetNewCryptoKey(sbyte newKey) { cryptoKey = newKey; } }
	public struct ObscuredShort { public static short cryptoKey = 214; public static void SetNewCryptoKey(short newKey) { cryptoKey = newKey; } }
	public struct ObscuredUShort { public static ushort cryptoKey = 224; public static void SetNewCryptoKey(ushort newKey) { cryptoKey = newKey; } }
	public struct ObscuredUInt { public static uint cryptoKey = 240513; public static void SetNewCryptoKey(uint newKey) { cryptoKey = newKey; } }
	public struct ObscuredULong { public static ulong cryptoKey = 444443; public static void SetNewCryptoKey(ulong newKey) { cryptoKey = newKey; } }
	public struct ObscuredString { public static string cryptoKey = "4441"; public static void SetNewCryptoKey(string newKey) { cryptoKey = newKey; } }
	public struct ObscuredDecimal { public static long cryptoKey = 209208; public static void SetNewCryptoKey(long newKey) { cryptoKey = newKey; } }
	public struct ObscuredDouble { public static long cryptoKey = 210987; public static void SetNewCryptoKey(long newKey) { cryptoKey = newKey; } }
	public struct ObscuredFloat { public static int cryptoKey = 230887; public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; } }
	public struct ObscuredInt { public static int cryptoKey = 444444; public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; } }
	public struct ObscuredLong { public static long cryptoKey = 444442; public static void SetNewCryptoKey(long newKey) { cryptoKey = newKey; } }
	public struct ObscuredQuaternion { public static int cryptoKey = 120205; public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; } }
	public struct ObscuredVector2 { public static int cryptoKey = 120206; public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; } }
	public struct ObscuredVector3 { public static int cryptoKey = 120207; public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; } }
}
