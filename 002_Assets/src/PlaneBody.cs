/*
 * Flies one plane as a Unity component: it steers it, moves it forward, animates its
 * control-surface and rotor bones, drives the engine sound and handles crashing and death. Start
 * puts a new roll node between the plane and its children, so pitch and heading go on the root
 * transform and bank goes on the roll node. Input arrives through SetJoystick (AI limits) or
 * SetJoystickPlayer. Each Update in a mission, MoveFlaps reads that input, then Rotate uses it and
 * clears it, and speed and throttle are integrated before the plane moves forward. Dead sets the
 * dead flag, after which Update calls FallDown instead of Rotate.
 */
using System.Collections;
using UnityEngine;

public class PlaneBody : MonoBehaviour
{
    public bool premiumOnly;
    public Texture2D shadow;
    public Texture2D icon;
    public bool blockFrontDecal;
    public bool blockSideDecal;
    public ePilotSkill[] pilotType;
    public Cannon cannon;
    public GameObject[] wheels;
    public GameObject[] flyWare;
    public Transform mainBone;
    /// <summary>
    /// Awake sizes this at two rudder bones; steerV holds two elevator bones and rotor holds four
    /// rotor bones, all looked up by bone name.
    /// </summary>
    Transform[] steer;
    Transform[] steerV;
    Transform steerR;
    Transform steerL;
    Transform flapL;
    Transform flapR;
    /// <summary>
    /// Index i of rotorFast is attached to rotor[i] in Awake, so the two arrays pair by position.
    /// </summary>
    Transform[] rotor;
    public Transform[] rotorFast;
    public eFX explHit;
    public eFX explGround;
    public PlaneSmoke smoke;
    [HideInInspector]
    public float speed;
    /// <summary>
    /// Bank value that Rotate eases toward the stick, scales into the roll node's angle, and
    /// MoveFlaps clamps to ±30 for the ailerons.
    /// </summary>
    float roll;
    [HideInInspector]
    public float pitch;
    [HideInInspector]
    public float heading;
    /// <summary>
    /// Above this height Rotate drops nose-up input and eases pitch back toward zero. A positive
    /// Euler x angle points the nose down.
    /// </summary>
    public static float maxH = 900f;
    AudioSource audios;
    bool dead;
    PlayerPlane playerPlane;
    public Hull hull;
    public AIPilot aiPilot;
    /// <summary>
    /// Indexed by the integer value of a loadout's bombType; GetFuel checks the index against the
    /// length before reading.
    /// </summary>
    public static int[] fuelPerBomb = new int[] { 0, 0, 11, 0, 80, 0, 0, 0, 0, 0, 0, 0, 5, 0, 19, 35, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
    public Transform rollNode;
    /// <summary>
    /// lastGetHTime and lastGetH cache the ground height so GetH casts at most one ray every 0.1
    /// seconds.
    /// </summary>
    float lastGetHTime;
    float lastGetH;
    bool audioIdleStarted;
    /// <summary>
    /// Time of the next tree-collision check in Update.
    /// </summary>
    float timeTree;
    public static bool testBones = false;
    public string myName = "tSpitfire";
    public int price = 1000;
    public int maxSpeed = 100;
    public int turnSpeed = 2;
    /// <summary>
    /// Start replaces this with the larger of turnSpeed and 9.
    /// </summary>
    float rollSpeed = 8f;
    public float climbAngle = 30f;
    /// <summary>
    /// Copied from climbAngle in Awake and capped at 35, so later changes to climbAngle do not
    /// reach the AI climb limit.
    /// </summary>
    float climbAngleAI = 30f;
    public int overdrive = 4;
    public float zoom = 12f;
    /// <summary>
    /// Rotate resets this to zero after using it, so input must be set again every frame or the
    /// plane levels its controls.
    /// </summary>
    Vector2 joystick = Vector2.zero;
    /// <summary>
    /// Actual throttle; Update eases it toward newTrottle, while newTrottle itself drifts back to
    /// 1.
    /// </summary>
    float trottle = 1f;
    /// <summary>
    /// Multiplier on all turn rates; SlowTurn lowers it and Update lerps it back toward 5.
    /// </summary>
    float turnMul = 5f;
    float newTrottle = 1f;
    public Vector2 changeDir = new Vector2(0f, 0f);

    /// <summary>
    /// Applies upgrades at once, so calling this twice stacks them.
    /// </summary>
    public void SetPlayerPlane(PlayerPlane p)
    {
        playerPlane = p;
        ApplyUpgrades();
    }
    public PlayerPlane GetPlayerPlane()
    {
        return playerPlane;
    }
    /// <summary>
    /// Needs playerPlane set and a Hull on the object. Example: engineCooling level 2 with
    /// overdrive 4 gives (int)(4 * 1.5) = 6; cannon-ammo level 1 turns 100 rounds into 130.
    /// </summary>
    public void ApplyUpgrades()
    {
        hull = GetComponent<Hull>();
        int level = playerPlane.GetUpgrade((int)eUpgrade.enginePower);
        if (level > 0)
        {
            climbAngle += level * 3;
        }
        level = playerPlane.GetUpgrade((int)eUpgrade.engineCooling);
        overdrive = (int)(overdrive * (1f + level * 0.25f));
        turnSpeed += playerPlane.GetUpgrade((int)eUpgrade.handling);
        level = playerPlane.GetUpgrade((int)eUpgrade.armor);
        if (level > 0)
        {
            hull.armor += level;
        }
        level = playerPlane.GetUpgrade((int)eUpgrade.cannonAmmp20mm);
        if (level > 0)
        {
            Cannon20mm gun = GetComponent<Cannon20mm>();
            if (gun != null)
            {
                gun.ammo = (int)(gun.ammo * (1f + level * 0.3f));
            }
        }
        if (cannon != null)
        {
            cannon.shotsInSeries += 3 * playerPlane.GetUpgrade((int)eUpgrade.cannonCooling);
        }
        BombBay bay = GetComponent<BombBay>();
        if (bay != null)
        {
            bay.LoadBombs(playerPlane.loadoutID);
        }
    }
    /// <summary>
    /// Applies a fixed level 5 without a PlayerPlane. Unlike ApplyUpgrades it multiplies climbAngle
    /// (30 becomes 45) and loads no bombs; overdrive 4 becomes (int)(4 * 2.25) = 9.
    /// </summary>
    public void AllUpgrades()
    {
        hull = GetComponent<Hull>();
        int level = 5;
        climbAngle *= 1f + level * 0.1f;
        overdrive = (int)(overdrive * (1f + level * 0.25f));
        turnSpeed += 5;
        hull.armor += level;
        Cannon20mm gun = GetComponent<Cannon20mm>();
        if (gun != null)
        {
            gun.ammo = (int)(gun.ammo * (1f + level * 0.3f));
        }
        if (cannon != null)
        {
            cannon.shotsInSeries += 15;
        }
    }
    /// <summary>
    /// Scales zoom by how far the throttle is above 1, never below zoom itself.
    /// </summary>
    public float GetZoome()
    {
        return zoom * Mathf.Max(1f, trottle - 1f);
    }
    public string GetPlaneName()
    {
        return Trl.Get(myName);
    }
    /// <summary>
    /// Uses the translation key with an "_S" suffix when one exists, otherwise the full name.
    /// </summary>
    public string GetPlaneNameShort()
    {
        if (Trl.Has(myName + "_S"))
        {
            return Trl.Get(myName + "_S");
        }
        return Trl.Get(myName);
    }
    /// <summary>
    /// For example a = 0.5 gives turnMul 2.5, which Update lerps back toward 5 over about a second.
    /// </summary>
    public void SlowTurn(float a)
    {
        turnMul = a * 5f;
    }
    public bool HasCannon()
    {
        return cannon != null;
    }
    /// <summary>
    /// Iterating mainBone visits only its direct children, so bones nested deeper, or with other
    /// names, are not found.
    /// </summary>
    public void Awake()
    {
        Debug.Log("+++ PlaneBody.Awake");
        aiPilot = GetComponent<AIPilot>();
        steer = new Transform[2];
        steerV = new Transform[2];
        rotor = new Transform[4];
        climbAngleAI = Mathf.Min(climbAngle, 35f);
        if (mainBone != null)
        {
            foreach (Transform bone in mainBone)
            {
                switch (bone.gameObject.name)
                {
                    case "r_aileron":
                        steerR = bone;
                        break;
                    case "l_aileron":
                        steerL = bone;
                        break;
                    case "rotor_1":
                        rotor[0] = bone;
                        break;
                    case "rotor_2":
                        rotor[1] = bone;
                        break;
                    case "rotor_3":
                        rotor[2] = bone;
                        break;
                    case "rotor_4":
                        rotor[3] = bone;
                        break;
                    case "rudder_1":
                        steer[0] = bone;
                        break;
                    case "rudder_2":
                        steer[1] = bone;
                        break;
                    case "l_elevator":
                        steerV[0] = bone;
                        break;
                    case "r_elevator":
                        steerV[1] = bone;
                        break;
                    case "l_flap":
                        flapL = bone;
                        break;
                    case "r_flap":
                        flapR = bone;
                        break;
                }
            }
        }
        // Each fast rotor is placed at the origin of the rotor bone with the same index and
        // hidden; Start shows them again in missions.
        for (int i = 0; i < rotorFast.Length; i++)
        {
            if (rotorFast[i] == null || rotor[i] == null)
            {
                continue;
            }
            rotorFast[i].parent = rotor[i];
            rotorFast[i].localPosition = Vector3.zero;
            rotorFast[i].gameObject.SetActive(false);
        }
        if (cannon != null)
        {
            cannon.shootDelay = 0.15f;
        }
    }
    /// <summary>
    /// A bomb bay's loadout takes precedence; torpedoes and rockets from other bays count only when
    /// there is no bomb bay. Example: maxSpeed 100, climbAngle 30, maxHP 1000 and a two-barrel
    /// cannon give 8 + 130 * 2 = 268.
    /// </summary>
    public int GetFuel(int loadoutID)
    {
        BombBay bombBay = GetComponent<BombBay>();
        RocketBay rocketBay = GetComponent<RocketBay>();
        TorpedoBay torpedoBay = GetComponent<TorpedoBay>();
        Cannon20mm gun = GetComponent<Cannon20mm>();
        Hull planeHull = GetComponent<Hull>();
        int fuel = 0;
        if (bombBay != null)
        {
            if (loadoutID >= 0 && loadoutID < bombBay.loadout.Length && (int)bombBay.loadout[loadoutID].bombType < fuelPerBomb.Length)
            {
                fuel += bombBay.loadout[loadoutID].bombs * fuelPerBomb[(int)bombBay.loadout[loadoutID].bombType];
                fuel += bombBay.loadout[loadoutID].rockets * 2;
            }
        }
        else
        {
            if (torpedoBay != null)
            {
                fuel += torpedoBay.torpedos * 80;
            }
            if (rocketBay != null)
            {
                fuel += rocketBay.rockets * 2;
            }
        }
        if (gun != null)
        {
            fuel += gun.barrelsCount * 6;
        }
        if (cannon != null)
        {
            fuel += cannon.barrelsCount * 4;
        }
        // The speed-and-climb share grows with hull hit points and is truncated to an int. A Hull
        // component is required.
        return (int)(fuel + (maxSpeed + climbAngle) * (planeHull.maxHP / 500f));
    }
    public void SetHeading(float h)
    {
        heading = h;
    }
    /// <summary>
    /// Runs as a coroutine. In a mission maxSpeed is capped, for example 200 becomes 150 and then
    /// 135.
    /// </summary>
    public IEnumerator Start()
    {
        if (Mission.on)
        {
            maxSpeed = Mathf.Min(150, maxSpeed);
            maxSpeed = (int)(maxSpeed * 0.9f);
        }
        // Children are collected before any reparenting, because moving them under the roll node
        // changes childCount and child indices during the loop.
        int count = transform.childCount;
        Transform[] children = new Transform[count];
        for (int i = count - 1; i >= 0; i--)
        {
            children[i] = transform.GetChild(i);
        }
        GameObject rollObject = new GameObject();
        rollNode = rollObject.transform;
        rollNode.parent = transform;
        rollNode.localPosition = Vector3.zero;
        rollNode.localRotation = Quaternion.identity;
        for (int i = count - 1; i >= 0; i--)
        {
            children[i].parent = rollNode;
        }
        speed = maxSpeed;
        audios = GetComponent<AudioSource>();
        StartCoroutine(AudioIdle());
        PlaneManager.Add(this);
        // Everything below runs one frame later.
        yield return null;
        rollSpeed = Mathf.Max(turnSpeed, 9f);
        // In a mission wheels are hidden and fast rotors shown. Otherwise the rotor bones and
        // flyWare objects are hidden.
        if (Mission.on)
        {
            foreach (GameObject wheel in wheels)
            {
                wheel.SetActive(false);
            }
            for (int i = 0; i < rotorFast.Length; i++)
            {
                rotorFast[i].gameObject.SetActive(true);
            }
        }
        else
        {
            foreach (Transform r in rotor)
            {
                if (r != null)
                {
                    r.gameObject.SetActive(false);
                }
            }
            foreach (GameObject ware in flyWare)
            {
                ware.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Zeroing the time forces the next GetH call to cast a fresh ray.
    /// </summary>
    public void ResetGetH()
    {
        lastGetHTime = 0f;
    }
    /// <summary>
    /// Returns height above the ground layers, cached for 0.1 seconds, or 2000 when no ground lies
    /// within 2000 units below.
    /// </summary>
    public float GetH()
    {
        if (transform == null)
        {
            return 0f;
        }
        if (Time.time - lastGetHTime < 0.1f)
        {
            return lastGetH;
        }
        lastGetHTime = Time.time;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, 2000f, AIPilot.groundLayerMask))
        {
            lastGetH = transform.position.y - hit.point.y;
            return lastGetH;
        }
        lastGetH = 2000f;
        return 2000f;
    }
    public float GetPitch()
    {
        return pitch;
    }
    public void SetTrottle(float t)
    {
        newTrottle = Mathf.Clamp(t, 0.4f, 2f);
    }
    /// <summary>
    /// Only ever lowers the pending throttle. A value above the current target leaves it unchanged.
    /// </summary>
    public void SetMinTrottle(float t)
    {
        newTrottle = Mathf.Min(Mathf.Clamp(t, 0.4f, 2f), newTrottle);
    }
    public float GetTrottle()
    {
        return trottle;
    }
    /// <summary>
    /// Must run before Rotate in the same frame, since Rotate clears joystick. Example: joystick.y
    /// 0.5 gives elevator -32, wrapped to 328, written as z = -328, which is the same angle as 32
    /// degrees.
    /// </summary>
    public void MoveFlaps()
    {
        Vector3 angles = Vector3.zero;
        float value = 0f;
        if (steer != null)
        {
            foreach (Transform s in steer)
            {
                if (s != null)
                {
                    angles = s.localEulerAngles;
                    angles.y = Mathf.Clamp(joystick.x * 66f, -43f, 43f);
                    s.localEulerAngles = angles;
                }
            }
        }
        if (steerV != null)
        {
            int elevator = (int)Mathf.Clamp(joystick.y * -65f, -45f, 45f);
            if (elevator < 0)
            {
                elevator = (int)(elevator + 360f);
            }
            foreach (Transform s in steerV)
            {
                if (s != null)
                {
                    angles = s.localEulerAngles;
                    angles.z = -elevator;
                    s.localEulerAngles = angles;
                }
            }
        }
        if (flapR != null)
        {
            // Throttle 0.6 gives 44 degrees; throttle 0.5 or lower gives the 55 maximum; throttle
            // 1 or higher gives 0.
            value = Mathf.Clamp((1f - trottle) * 110f, 0f, 55f);
            angles = flapR.localEulerAngles;
            angles.z = value;
            flapR.localEulerAngles = angles;
            if (flapL != null)
            {
                angles = flapL.localEulerAngles;
                angles.z = value;
                flapL.localEulerAngles = angles;
            }
        }
        // Ailerons take the bank value clamped to ±30, mirrored on the left side.
        if (steerR != null)
        {
            value = Mathf.Clamp(roll, -30f, 30f);
            angles = steerR.localEulerAngles;
            angles.z = value;
            steerR.localEulerAngles = angles;
            if (steerL != null)
            {
                angles = steerL.localEulerAngles;
                angles.z = -value;
                steerL.localEulerAngles = angles;
            }
        }
    }
    /// <summary>
    /// Waits for the fade to end and runs only in a mission. It ramps volume in over about one
    /// second, then refreshes pitch every two seconds; audioIdleStarted lets Update refresh every
    /// frame for the steered plane.
    /// </summary>
    public IEnumerator AudioIdle()
    {
        if (audios != null)
        {
            audios.Stop();
        }
        while (Fade.IsFadingIn())
        {
            yield return null;
        }
        if (audios == null || !Mission.on)
        {
            yield break;
        }
        for (float t = 0f; t < 1f; t += Time.deltaTime)
        {
            AudioPitch(t);
            yield return null;
        }
        audioIdleStarted = true;
        while (true)
        {
            AudioPitch(1f);
            yield return new WaitForSeconds(2f);
        }
    }
    /// <summary>
    /// Pitch follows speed over maxSpeed, for example 120 over 100 gives 1.2, clamped to 0.9 to
    /// 1.3. Sound stops when the volume slider is 0.1 or lower, or timeScale is 0.5 or lower.
    /// </summary>
    public void AudioPitch(float mul)
    {
        if (audios == null || dead)
        {
            return;
        }
        float volume = MUI_data.GetFloat(eSlider.sound);
        if (volume > 0.1f && Time.timeScale > 0.5f)
        {
            audios.pitch = Mathf.Clamp(speed / maxSpeed, 0.9f, 1.3f);
            audios.volume = volume * 0.45f * mul;
            if (!audios.isPlaying)
            {
                audios.Play();
            }
        }
        else if (audios.isPlaying)
        {
            audios.Stop();
        }
    }
    public void Update()
    {
        if (testBones)
        {
            TestBones();
        }
        if (!Mission.on)
        {
            return;
        }
        float rotorSpeed;
        // Only the steered plane checks collisions. It casts ahead over exactly this frame's
        // travel distance; layer 9 is ignored, layer 8 sends a large Hit, and any other layer
        // destroys the plane through Bum.
        if (this == PlaneSteering.GetPlane())
        {
            RaycastHit hit;
            Vector3 pos = transform.position;
            if (Time.deltaTime > 0f && Physics.Raycast(pos, transform.forward, out hit, speed * Time.deltaTime, AIPilot.hullGroundLayerMask) && hit.transform.gameObject.layer != 9)
            {
                if (hit.transform.gameObject.layer != 8)
                {
                    Bum();
                }
                else if (!dead)
                {
                    gameObject.SendMessage("Hit", 100000);
                }
            }
            // Tree contact is tested at most every 0.1 seconds, and each contact deals 2
            // armor-ignoring damage.
            if (timeTree < Time.time)
            {
                timeTree = Time.time + 0.1f;
                if (TreeCollision.Check(transform.position))
                {
                    gameObject.SendMessage("HitNoArmor", 2);
                    SoundManager.Play(eSoundFX.gun_hit, gameObject);
                }
            }
        }
        else if (Player.finishedMissions < 1)
        {
            SlowTurn(0.5f);
        }
        if (this == PlaneSteering.GetPlane())
        {
            MoveFlaps();
            if (audioIdleStarted)
            {
                AudioPitch(1f);
            }
            // Rotors of the steered plane turn 600 degrees per second at maxSpeed and slower below
            // it; other planes use a constant rate.
            rotorSpeed = 600f * speed / maxSpeed * Time.deltaTime;
        }
        else
        {
            rotorSpeed = 600f * Time.deltaTime;
        }
        if (rotor != null)
        {
            foreach (Transform r in rotor)
            {
                if (r != null)
                {
                    r.Rotate(0f, 0f, rotorSpeed);
                }
            }
        }
        if (dead)
        {
            FallDown();
        }
        else
        {
            Rotate();
        }
        turnMul = Mathf.Lerp(turnMul, 5f, Time.deltaTime);
        // Thrust shrinks when climbing and grows when diving, and drag grows with speed squared.
        // Level flight settles at maxSpeed * trottle; with maxSpeed 100 and throttle 1 a dive at
        // forward.y -0.5 settles near 122.
        speed += ((1f - transform.forward.y * 1f) * maxSpeed * trottle - speed * speed / (maxSpeed * trottle)) * Time.deltaTime;
        speed = Mathf.Max(speed, 20f);
        trottle += Time.deltaTime * (newTrottle - trottle);
        // The pending throttle drifts back to 1 at rate 2 per second, so lowered throttle recovers
        // unless it is set again.
        newTrottle += Time.deltaTime * (1f - newTrottle) * 2f;
        transform.position += transform.forward * speed * Time.deltaTime;
    }
    /// <summary>
    /// Pitch and heading go on the root with zero roll; bank goes only on the roll node. Roll eases
    /// toward x * rollSpeed * 5. With rollSpeed 9 and full stick that is 45, shown as 45 * 9 * 1.3
    /// / 12 ≈ 43.9 degrees.
    /// </summary>
    public void Rotate()
    {
        float x = joystick.x;
        float y = joystick.y;
        if (transform.position.y > maxH)
        {
            if (y < 0f)
            {
                y = 0f;
            }
            pitch -= pitch / 45f * Time.deltaTime * turnSpeed * 2f;
        }
        joystick = Vector2.zero;
        pitch += y * Time.deltaTime * turnSpeed * 1.6f * turnMul;
        float rollDelta = roll - x * rollSpeed * 5f;
        roll -= rollDelta * Time.deltaTime * rollSpeed * 0.2f;
        changeDir = new Vector2(y * turnSpeed * 1.6f, -x * turnSpeed) * turnMul;
        heading += -x * Time.deltaTime * turnSpeed * turnMul;
        // Stick beyond ±0.65 adds extra turn, 1.35 times the base rate at full deflection, and
        // bleeds pending throttle down to about 0.7.
        if (x > 0.65f)
        {
            heading -= (x - 0.65f) * Time.deltaTime * turnSpeed * turnMul;
            if (newTrottle > 0.7f)
            {
                newTrottle -= Time.deltaTime * 2f;
            }
        }
        if (x < -0.65f)
        {
            heading -= (x + 0.65f) * Time.deltaTime * turnSpeed * turnMul;
            if (newTrottle > 0.7f)
            {
                newTrottle -= Time.deltaTime * 2f;
            }
        }
        transform.localEulerAngles = new Vector3(pitch, heading, 0f);
        rollNode.localEulerAngles = new Vector3(0f, 0f, Mathf.Clamp(roll * rollSpeed * 1.3f / 12f, -90f, 90f));
    }
    /// <summary>
    /// The nose drops by raising pitch until it reaches 70 to 90 degrees, and roll spins on the
    /// root. The object is destroyed once it falls below y 0.
    /// </summary>
    public void FallDown()
    {
        if (pitch < 70f || pitch > 90f)
        {
            pitch += Time.deltaTime * turnSpeed;
        }
        roll += Time.deltaTime * turnSpeed * 20f;
        transform.localEulerAngles = new Vector3(pitch, heading, roll);
        if (transform.position.y < 0f)
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Below height 5 a water explosion is placed at y 0, otherwise the ground effect if one is
    /// set. Smoke is detached so it outlives the plane, and clearing audios stops AudioPitch.
    /// </summary>
    public void Bum()
    {
        if (transform.position.y < 5f)
        {
            Vector3 pos = transform.position;
            pos.y = 0f;
            FX_Manager.Get(eFX.waterBigExplosion, pos);
        }
        else if (explGround != eFX.none)
        {
            FX_Manager.Get(explGround, transform.position);
        }
        if (smoke != null)
        {
            smoke.StartCoroutine(smoke.Detatch());
        }
        audios = null;
        Destroy(gameObject);
    }
    /// <summary>
    /// AI limits: above 800 with the nose up the stick is forced to dive, dives stop at 40 degrees,
    /// and climbs stop at climbAngleAI.
    /// </summary>
    public void SetJoystick(Vector2 j)
    {
        if (transform.position.y > 800f && pitch < 0f)
        {
            j.y = 1f;
        }
        if (pitch > 40f && j.y > 0f)
        {
            j.y = 0f;
        }
        if (pitch < -climbAngleAI && j.y < 0f)
        {
            j.y = 0f;
        }
        joystick = j;
    }
    /// <summary>
    /// The player's limits are wider: dives stop at 60 degrees and climbs at the full climbAngle.
    /// </summary>
    public void SetJoystickPlayer(Vector2 j)
    {
        if (pitch > 60f && j.y > 0f)
        {
            j.y = 0f;
        }
        if (pitch < -climbAngle && j.y < 0f)
        {
            j.y = 0f;
        }
        joystick = j;
    }
    /// <summary>
    /// Points the cannon at the hull before firing when one is given.
    /// </summary>
    public bool Shoot(Vector3 pos, Hull h)
    {
        if (cannon != null)
        {
            if (h != null)
            {
                cannon.SetTarget(h.transform);
            }
            return cannon.Shoot(pos);
        }
        return false;
    }
    public bool Shoot(Vector3 pos)
    {
        return cannon != null && cannon.Shoot(pos);
    }
    public bool Shoot()
    {
        return cannon != null && cannon.Shoot();
    }
    public void Smoke()
    {
        if (smoke != null)
        {
            smoke.Smoke1();
        }
    }
    public bool IsAlive()
    {
        return !dead;
    }
    /// <summary>
    /// Runs once; later calls exit at once. If a wreck is set up the plane is removed immediately;
    /// otherwise dead makes Update call FallDown, and two explosions follow 0.9 and 1.7 seconds
    /// later.
    /// </summary>
    public IEnumerator Dead()
    {
        if (dead)
        {
            yield break;
        }
        FX_Effect fx = null;
        if (explHit != eFX.none)
        {
            fx = FX_Manager.Get(explHit, transform.position, speed * transform.forward);
            fx.transform.rotation = transform.rotation;
        }
        if (smoke != null)
        {
            smoke.Smoke2();
        }
        dead = true;
        if (PlaneDestroyed.SetupWreck(this))
        {
            Destroy(gameObject);
            yield break;
        }
        yield return new WaitForSeconds(0.9f);
        fx = FX_Manager.Get(eFX.planeExplosion, transform.position, speed * transform.forward);
        fx.transform.rotation = transform.rotation;
        yield return new WaitForSeconds(0.8f);
        fx = FX_Manager.Get(eFX.planeExplosion, transform.position, speed * transform.forward);
        fx.transform.rotation = transform.rotation;
    }
    /// <summary>
    /// Swings every control surface through ±33 degrees on a sine wave; flaps use the absolute
    /// value so they only move downward.
    /// </summary>
    public void TestBones()
    {
        float angle = Mathf.Sin(Time.time * 2f) * 33f;
        Vector3 angles = Vector3.zero;
        if (steer != null)
        {
            foreach (Transform s in steer)
            {
                if (s != null)
                {
                    angles = s.localEulerAngles;
                    angles.y = angle;
                    s.localEulerAngles = angles;
                }
            }
        }
        if (steerV != null)
        {
            foreach (Transform s in steerV)
            {
                if (s != null)
                {
                    angles = s.localEulerAngles;
                    angles.z = angle;
                    s.localEulerAngles = angles;
                }
            }
        }
        if (flapR != null)
        {
            angles = flapR.localEulerAngles;
            angles.z = Mathf.Abs(angle);
            flapR.localEulerAngles = angles;
            if (flapL != null)
            {
                angles = flapL.localEulerAngles;
                angles.z = Mathf.Abs(angle);
                flapL.localEulerAngles = angles;
            }
        }
        if (steerR != null)
        {
            angles = steerR.localEulerAngles;
            angles.z = angle;
            steerR.localEulerAngles = angles;
            if (steerL != null)
            {
                angles = steerL.localEulerAngles;
                angles.z = -angle;
                steerL.localEulerAngles = angles;
            }
        }
        float rotorSpeed = 600f * Time.deltaTime;
        if (rotor != null)
        {
            foreach (Transform r in rotor)
            {
                if (r != null)
                {
                    r.Rotate(0f, 0f, rotorSpeed);
                }
            }
        }
    }
}
