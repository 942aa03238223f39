/*
 * Sets up the obscured-value library once per run: it configures the prefs settings and key, then
 * seeds Unity's random generator and gives each obscured type its own random key. When multiplayer
 * ends, it stops and disposes the speed-hack and obscured-cheating detectors.
 */
using System;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class AntiCheat : MonoBehaviour
{
    /// <summary>
    /// Set by the first Initialize call, so later calls return at once and already obscured values
    /// keep the same keys.
    /// </summary>
    protected static bool initialized;

    public static void Initialize()
    {
        if (initialized)
        {
            return;
        }
        else
        {
            initialized = true;
        }
        ObscuredPrefs.preservePlayerPrefs = false;
        ObscuredPrefs.lockToDevice = ObscuredPrefs.DeviceLockLevel.None;
        ObscuredPrefs.ForceLockToDeviceInit();
        ObscuredPrefs.SetNewCryptoKey("PREFS_CRYPTO_KEY_PLACEHOLDER");

        DateTime currentTime = DateTime.Now;
        // The seed is built from the minute, second and millisecond, which gives 0 to 3,599,999.
        // For example, 12:34:56.789 gives 34*60000 + 56*1000 + 789 = 2,096,789. The hour is not
        // part of the seed.
        UnityEngine.Random.InitState(currentTime.Millisecond + DateTime.Now.Second * 1000 + DateTime.Now.Minute * 1000 * 60);
        // Each Range(1000, 100000) call draws an integer from 1000 to 99999, because the upper
        // bound is exclusive. The draws come in sequence from the seeded generator.
        ObscuredBool.SetNewCryptoKey((byte)UnityEngine.Random.Range(1000, 100000));
        ObscuredByte.SetNewCryptoKey((byte)UnityEngine.Random.Range(1000, 100000));
        ObscuredChar.SetNewCryptoKey((char)UnityEngine.Random.Range(1000, 100000));
        ObscuredDecimal.SetNewCryptoKey(UnityEngine.Random.Range(1000, 100000));
        ObscuredDouble.SetNewCryptoKey(UnityEngine.Random.Range(1000, 100000));
        ObscuredFloat.SetNewCryptoKey(UnityEngine.Random.Range(1000, 100000));
        ObscuredInt.SetNewCryptoKey(UnityEngine.Random.Range(1000, 100000));
        ObscuredLong.SetNewCryptoKey(UnityEngine.Random.Range(1000, 100000));
        ObscuredQuaternion.SetNewCryptoKey(UnityEngine.Random.Range(1000, 100000));
        ObscuredSByte.SetNewCryptoKey((sbyte)UnityEngine.Random.Range(1000, 100000));
        ObscuredShort.SetNewCryptoKey((short)UnityEngine.Random.Range(1000, 100000));
        ObscuredString.SetNewCryptoKey(CloudSave_Utils.GenRandomString(10));
        ObscuredUInt.SetNewCryptoKey((uint)UnityEngine.Random.Range(1000, 100000));
        ObscuredULong.SetNewCryptoKey((ulong)UnityEngine.Random.Range(1000, 100000));
        ObscuredUShort.SetNewCryptoKey((ushort)UnityEngine.Random.Range(1000, 100000));
        ObscuredVector2.SetNewCryptoKey(UnityEngine.Random.Range(1000, 100000));
        ObscuredVector3.SetNewCryptoKey(UnityEngine.Random.Range(1000, 100000));
    }

    public static void OnStartMultiplayer()
    {
    }

    public static void OnEndMultiplayer()
    {
        // Each detector is stopped before it is disposed.
        SpeedHackDetector.StopDetection();
        SpeedHackDetector.Dispose();
        ObscuredCheatingDetector.StopDetection();
        ObscuredCheatingDetector.Dispose();
    }
}
