using UnityEngine;
using System.Collections;

public class PlayerPlanes : MonoBehaviour {
    public Transform	hangarPos;
    /// <summary>
    /// Static and shared by all instances. It stays null until Start picks the nation's array, so
    /// the static shop accessors need Start to have run.
    /// </summary>
    static GameObject[] plane=null;
    public GameObject[]	planeEN;
    public GameObject[]	planeGER;
    public GameObject[]	planeRUS;
    public GameObject[]	planeUS;
    public GameObject[]	planeJAP;
    public TextMesh tm;
    public TextMesh tmState;
    public CloudSave_Checkbox checkboxDefaultPlane;
    public TextMesh	paramsTM;
    public TextMesh	paramsListTM;
    public GameObject buttonInfo;
    public TextMesh	tmP;
    public IAP_click_Purchase iapPrice;
    public GameObject[] bombButtons;
    public static GameObject   currentPlane;
	int pIndex;	// player current index
    int sIndex;	// shop current index
    public int	newPlaneColorID=3;
    public static PlayerPlane	playerPlane;
    public static PlaneBody	planeBody;
    public static PlayerPlanes	instance;
    bool inShop=false;

    public static string[] bombName ={	"100 lbs", "250 lbs", "500 lbs", "1000 lbs",
                                        "100 lbs", "250 lbs", "500 lbs", "1000 lbs",
                                        "FAB-100", "FAB-250", "FAB-500", "FAB-1000",
                                        "SC 100", "SC 250", "SC 500", "SC 1000",
                                        "No.3 (70 lb)", "No.6 (139 lb)", "No.25 (550 lb)", "No.50 (1100 lb)" };

	/// <summary>
	/// instance is only set after the first frame, so the static LoadPlane and PrintState calls
	/// fail before then.
	/// </summary>
	public IEnumerator Start() {
        yield return null;
        instance = this;
        yield return null;
        yield return null;

        // The nation picks both the shop prefab list and the base colour ID given to newly bought
        // planes.
        switch( Player.GetNation() ) {
            case 0: plane = planeUS;  newPlaneColorID = 0;   break;
            case 1: plane = planeEN;  newPlaneColorID = 100; break;
            case 2: plane = planeRUS; newPlaneColorID = 230; break;
            case 3: plane = planeGER; newPlaneColorID = 300; break;
            case 4: plane = planeJAP; newPlaneColorID = 400; break;
            default: plane = planeEN; newPlaneColorID = 100; break;
        }
        LoadPlayerPlane();
    }


	static public int GetShopPlanesCount() {
		return plane.Length;
    }

	static public GameObject GetShopPlane(int i) {
		return plane[i];
    }

    static public void LoadPlane( GameObject p ) {
        Debug.Log("+++ PlayerPlanes.LoadPlane");
		int i = Player.GetPlanesCount();
        Debug.Log("LoadPlane " + p + i);
		// Searches from the end of the list and loads only the first match found.
		while( i-- > 0 ) {
			if( Player.GetPlayerPlane(i).GetPrefab() == p ) {
				LoadPlane(i);
				break;
			}
		}
	}

	static public void LoadPlane( int i ) {
		Debug.Log("+++ PlayerPlanes.LoadPlane "+i);
		instance.pIndex = i;
		instance.LoadPlayerPlane();
        AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.Plane);
    }
	
	void LoadPlayerPlane() {
		Debug.Log("+++ PlayerPlanes.LoadPlayerPlane");
		// Only one plane model is kept in the hangar, so the previous one is destroyed first.
		if( currentPlane != null ) {
            Destroy( currentPlane );
        }
        playerPlane = Player.GetPlayerPlane(pIndex);
        currentPlane = (GameObject)Instantiate(Resources.Load("Planes/" + playerPlane.prefabID), hangarPos.position, hangarPos.rotation);

        Debug.Log("playerPlane.colorID =" + playerPlane.colorID);
        // A positive colour ID selects a preset. Zero or below uses the plane's own colour setup,
        // so US planes bought with colour ID 0 take this branch.
        if( playerPlane.colorID > 0 ) {
            currentPlane.SendMessage("SetColorID", playerPlane.colorID);
        }
        else {
            currentPlane.SendMessage("SetColorSetup", playerPlane.colorSetup);
        }

        planeBody = currentPlane.GetComponent<PlaneBody>();

        if( currentPlane.GetComponent<BombBay>() != null ) {
            currentPlane.SendMessage("LoadBombs", playerPlane.loadoutID);
        }

        if( paramsTM ) {
            paramsTM.text = GetPlaneParamText( planeBody, playerPlane );
        }

        PrintName();
        BaseCamera.UpdateViewParams();
        StartCoroutine( SetHPLater() );
    }

    IEnumerator SetHPLater() {
        // The hull sets its own HP on startup, so the saved HP is applied one frame later to avoid
        // being overwritten.
        yield return null; // wait for awake
        currentPlane.GetComponent<Hull>().SetHP( playerPlane.HP );
    }

    public void PrintStats() {
        Debug.Log("+++ PlayerPlanes.PrintStats : " + planeBody.GetPlaneName());
        if( paramsTM ) {
            paramsTM.text = GetPlaneParamText( planeBody, playerPlane );
        }
    }

	public void ShowNextPlane() {
        pIndex = (pIndex+1) % Player.GetPlanesCount();
        LoadPlayerPlane();
    }

	public void ShowPrewPlane() {
        if( pIndex > 0 ) {
            pIndex--;
        }
        else {
            pIndex = Player.GetPlanesCount()-1;
        }
        LoadPlayerPlane();
    }

    /// <summary>
    /// Makes at most one full lap of the list. If no plane is flying with pilots, pIndex ends where
    /// it started and nothing is reloaded.
    /// </summary>
    public void ShowNextReadyToFlyPlane( int dir ) {
		int i = Player.GetPlanesCount();
		while( i-- > 0 ) {
		    pIndex += dir;
		    if( pIndex >= Player.GetPlanesCount() ) {
		        pIndex = 0;
		    }
		    else
		    if( pIndex < 0 ) {
		        pIndex = Player.GetPlanesCount()-1;
		    }
		    if( Player.GetPlayerPlane(pIndex).state != (int)ePlaneState.fly ) continue;
		    if( Player.GetPlayerPlane(pIndex).HasPilots() == false ) continue;
		    LoadPlayerPlane();
		    break;
		}
    }

    public void ChangePlaneState() {
		switch( playerPlane.state ) {
            case (int)ePlaneState.stayInBase: TrySetFly();        break;
            case (int)ePlaneState.fly: playerPlane.state=(int)ePlaneState.stayInBase;     break;
            case (int)ePlaneState.damaged: TryStartRepair();   break;
        }
        PrintName();
    }

    /// <summary>
    /// Only one plane can be the default: setting it clears the flag on every other plane first.
    /// </summary>
    public void OnSwitchIsDefaultPlane() {
        if( playerPlane == null ) return;
        if( playerPlane.isDefaultPlane ) {
            playerPlane.isDefaultPlane = false;
        }
        else {
            for( int i = 0; i < Player.GetPlanesCount(); i++ ) {
                var pl = Player.GetPlayerPlane(i);
                if( pl != null ) pl.isDefaultPlane = false;
            }
            playerPlane.isDefaultPlane = true;
        }
        PrintName();
    }

	public void TrySetFly() {
		if( playerPlane.HasPilots() == false ) {
            Radio.MessageBase("NoPilots");
            MessageBox.Show( Trl.Get("t_NoPilots") );
			return;
        }

		// The state is set to fly before the fuel check and reverted if fuel is short. f is the
		// shortfall, e.g. 120 needed and 100 held gives 20.
		playerPlane.state = (int)ePlaneState.fly;

		int f = Player.GetFuelAmountForPlanes() - Player.GetFuel();
        if( f > 0 ) {
            Radio.MessageBase("MechanicNoFuelForPlane");
            MessageBox.ShowMechanic(Trl.GetFormat("t_MechanicNoFuelForPlane",""+f));
            playerPlane.state=(int)ePlaneState.stayInBase;
        }
	}

    public void TryStartRepair() {
		if( Player.HasFreeWorkshops() == false ) {
            Radio.MessageBase("NoFreeWorkshops");
            MessageBox.ShowMechanic( Trl.Get("t_NoFreeWorkshops") );
			return;
        }

		// Cost is checked before anything changes, so a refusal leaves silver, repair count and
		// state untouched.
		if( Player.GetSilver() < playerPlane.RepairCost() ) {
            Radio.MessageBase("NoSilverForRepairs");
            MessageBox.ShowMechanic( Trl.Get("t_NoSilverForRepairs") );
			return;
        }

        Player.AddSilver(-playerPlane.RepairCost());
        Player.repairsDone += 1;
        playerPlane.FinishRepair();

        Radio.MessageBase("MechanicPlaneRepaired");
        MessageBox.ShowMechanic( Trl.Get("t_MechanicPlaneRepaired") );
        Radio.Message( eRadio.planeRepaired );

        currentPlane.SendMessage("RepairHull");
    }

    public void SaveGameNow() {
        Player.Save();
    }

    static public void PrintState() {
        instance.PrintName();
        Debug.Log("+++ PlayerPlanes.PrintState : " + planeBody.GetPlaneName());
    }

    void PrintName() {
        if( !tm ) return;

        tm.text = planeBody.GetPlaneName();
        if( buttonInfo != null ) buttonInfo.SetActive( Trl.HasTranslated(planeBody.myName+"_D") );
        if( tm.gameObject.activeInHierarchy ) tm.gameObject.SendMessage("TextChanged");

		// States below damaged show the no-pilots text when the crew is missing. Damaged planes
		// show their repair state instead.
		if( playerPlane.state < (int)ePlaneState.damaged && playerPlane.HasPilots() == false ) {
            tmState.text = Trl.Get("tPlaneState_noPilots");
        }
		else
		{
            // The translation key is built from the numeric state, with the repair cost as the
            // format argument.
            tmState.text = Trl.GetFormat("tPlaneState_"+playerPlane.state,""+playerPlane.RepairCost());
        }
        if( tmState.gameObject.activeInHierarchy ) tmState.gameObject.SendMessage("TextChanged");

        if( playerPlane.HasPilots() == false && playerPlane.state != (int)ePlaneState.damaged ) {
            tmState.color = new Color( 1f, 0.9f, 0.5f, 1f );
        }
        else
        switch( playerPlane.state ) {
            case (int)ePlaneState.stayInBase: tmState.color = new Color( 1.0f, 1.0f, 1.0f, 1f ); break;
            case (int)ePlaneState.fly: tmState.color = new Color( 0.7f, 1.0f, 0.7f, 1f ); break;
            case (int)ePlaneState.damaged: tmState.color = new Color( 1.0f, 0.7f, 0.7f, 1f ); break;
        }

        // The default-plane checkbox is shown only for planes that are flying and have pilots.
        checkboxDefaultPlane.gameObject.SetActive( playerPlane.state==(int)ePlaneState.fly && playerPlane.HasPilots() );
        checkboxDefaultPlane.isChecked = playerPlane.isDefaultPlane;
    }	
	

/////////////////////////////
    // Shop

    public void StartPlaneShop( GameObject p ) {
        sIndex = 0;
        inShop = true;
		// Scans backwards and keeps overwriting, so the lowest matching index wins. If nothing
		// matches, the shop starts at index 0.
		int i = plane.Length;
		while( i-- > 0 ) {
			if( plane[i] == p ) {
                sIndex = i;
            }
		}
		LoadShopPlane();
    }

    public void EndPlaneShop() {
        Debug.Log("+++ PlayerPlanes.EndPlaneShop");
        inShop = false;
        // Leaving the shop shows the last entry in the player's plane list.
        pIndex = Player.GetPlanesCount()-1;
        LoadPlayerPlane();
    }

    public void ResetIsShop() {
        inShop=false;
    }

	public void ShowNextShopPlane() {
        if( inShop == false ) {
            ShowNextPlane();
            return;
        }
        int prev = sIndex;
        sIndex = (sIndex+1) % plane.Length;
        int i = 0;
        // Skips prefabs the player already owns, giving up after 25 steps. If every plane is
        // owned, the previous selection is kept.
        while( Player.GetPlayerPlane( plane[sIndex] ) != null && i<25 ) {
            sIndex = (sIndex+1) % plane.Length;
            i += 1;
        }
        if( i > 24 ) {
            sIndex = prev;
            return;
        }
        // Empty slots in the prefab array are skipped by recursing to the next one.
        if( plane[sIndex] != null ) {
            LoadShopPlane();
        }
        else {
            ShowNextShopPlane();
        }
    }

	public void ShowPrewShopPlane() {
        if( inShop == false ) {
            ShowPrewPlane();
            return;
        }
        int prev = sIndex;
        if( sIndex > 0 )	{ 	sIndex--; 	}
        else				{ 	sIndex=plane.Length-1;	}
        int i = 0;
        while( Player.GetPlayerPlane( plane[sIndex] ) != null && i<25 ) {
		    if( sIndex > 0 )	{ 	sIndex--; 	}
		    else				{ 	sIndex=plane.Length-1;	}
            i += 1;
        }
        if( i > 24 ) {
            sIndex = prev;
            return;
        }
        if( plane[sIndex] != null ) {
            LoadShopPlane();
        }
        else {
            ShowPrewShopPlane();
        }
    }

    static public bool IsFreePlanePurchaseNow( int price ) {
        // A plane is free only at tutorial step 56, with a price of 150 or less and at most two
        // non-premium planes owned.
        if( price <= 150 && Tutorial.GetStep() == 56 && Player.GetNonPremiumPlanesCount() <= 2 ) return true;
        return false;
    }

    public void TryPurchasePlane() {
        Debug.Log("+++ PlayerPlanes.TryPurchasePlane");
        if( planeBody == null ) return;


        string sku = "";
        // Only premium planes with IAP enabled get a SKU. An empty SKU falls through to the gold
        // purchase.
        if( planeBody.premiumOnly && Platform.useIAP ) {
            sku = IAPSku.FindSkuOfPlane( planeBody );
        }
        if( sku.Length > 0 ) { // do premium purchase
            IAPManager.Instance().BuySku( sku, CallbackAfterPremiumPlanePurchase, false );
            return;
        }

        tm.text = planeBody.GetPlaneName();
        if( buttonInfo != null ) buttonInfo.SetActive( Trl.HasTranslated(planeBody.myName+"_D") );

        bool doFreePurchase = false;
        if( IsFreePlanePurchaseNow(Price()) ) {    // cheap plane purchase at the beginning of the game
            doFreePurchase = true;
        }

		if( doFreePurchase == false && Player.GetGold() < Price() ) {
            Radio.MessageBase("NotEnoughGoldToBuyPlane");
            MessageBox.ShowGoldInApp( Trl.GetFormat(Platform.paidGame?"t_NotEnoughGoldToBuyPlane_paid":"t_NotEnoughGoldToBuyPlane", planeBody.GetPlaneName(), ""+Price()) );
            return;
        }

		// Capacity is the number of hangars times planesInHangar. With 2 hangars of 3 planes, a
		// fourth purchase is refused only once 6 planes are owned.
		if( Player.GetPlanesCount() >= Player.structures[(int)eBuilding.hangar] * Player.planesInHangar ) {
            Radio.MessageBase("NotEnoughHangars");
            MessageBox.Show( Trl.Get("t_NotEnoughHangars") );
            BaseMenu.instance.menuButtonPlanes.SendMessage("Click");
            return;
        }

        // Gold is taken only after every check has passed, so a refused purchase costs nothing.
        if( doFreePurchase == false )
            Player.AddGold( -Price() );

        // Purchased !
        playerPlane = new PlayerPlane();
        playerPlane.prefabID = plane[sIndex].name;
        playerPlane.colorID = newPlaneColorID;
        Debug.Log( "+++ PlayerPlanes.TryPurchasePlane : "+playerPlane.prefabID +" | "+ playerPlane.colorID);
        playerPlane.InitPilots();
        playerPlane.InitUpgrades();
        playerPlane.InitHP();
        Player.AddPlayerPlane( playerPlane );
        Radio.MessageBase("PlanePurchased");
        MessageBox.Show( Trl.GetFormat("t_PlanePurchased", playerPlane.GetName() ) );

        Radio.Message( eRadio.planePurchased );
        if( doFreePurchase ) {
            Tutorial.AfterPurchasedFreePlane();
        }
        Player.Save();

        // refresh shop anyway
        tmP.text = ""+Price();
        BaseMenu.instance.menuButtonPlanes.SendMessage("Click");
    }

    void CallbackAfterPremiumPlanePurchase( string sku ) {
        // The bought plane is found through the prefab ID tied to the SKU. If it is not in the
        // player's list yet, nothing more happens.
        playerPlane = Player.GetPlayerPlane( IAPSku.GetPlanePrefabID( sku ) );
        if( playerPlane == null ) return;
        Radio.MessageBase("PlanePurchased");
        Radio.Message( eRadio.planePurchased );
        Player.Save();

        BaseMenu.instance.menuButtonPlanes.SendMessage("Click");
    }

    void LoadShopPlane() {
		if( currentPlane != null ) {
            Destroy( currentPlane );
        }
        currentPlane = (GameObject)Instantiate( plane[sIndex], hangarPos.position, hangarPos.rotation );
        currentPlane.SendMessage("SetColorID", newPlaneColorID);

        planeBody = currentPlane.GetComponent<PlaneBody>();
        Debug.Log("+++ PlayerPlanes.LoadShopPlane : " + planeBody.GetPlaneName());

        if( tm ) {
            tm.text = planeBody.GetPlaneName();
        }
        if( buttonInfo != null ) buttonInfo.SetActive( Trl.HasTranslated(planeBody.myName+"_D") );
        if( tmP ) {
            string sku = "";
            if( planeBody.premiumOnly && Platform.useIAP ) {
                sku = IAPSku.FindSkuOfPlane( planeBody );
            }
            if( sku.Length > 0 ) { // do premium purchase
                tmP.gameObject.SetActive( false );
                iapPrice.gameObject.SetActive( true );
                iapPrice.SetSku( sku );
            }
            else {
                iapPrice.gameObject.SetActive( false );
                tmP.gameObject.SetActive( true);

                if( IsFreePlanePurchaseNow(Price()) ) {
                    tmP.text = Trl.Get("tPlanePriceFree");
                }
                else {
                    tmP.text = ""+Price();
                }
                if( tmP.gameObject.activeInHierarchy ) tmP.gameObject.SendMessage("TextChanged");
            }
        }

        if( paramsTM ) {
            paramsTM.text = GetPlaneParamText( planeBody, null );
        }
        BaseCamera.UpdateViewParams();
        AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.Plane);
    }

    public int Price() {
        float discount = 1f;
        // The special-offer booster halves the price. The cast truncates, so 301 becomes 150.
        if( Premium.HasBooster(eBooster.SpecialOffer) )    discount = 0.5f;  // special offer - Discount notices

        return (int)( planeBody.price * discount );
    }

    public void Loadout(int id) {
		if( playerPlane != null ) {
            // The radio message plays only when the loadout actually changes.
            if( playerPlane.loadoutID != id )
                Radio.Message( eRadio.bombsLoaded );
            playerPlane.loadoutID = id;
            currentPlane.SendMessage( "LoadBombs", id );
            currentPlane.SendMessage( "FillRockets", SendMessageOptions.DontRequireReceiver );
            PrintStats();
        }
    }

    string GetBombName( eMissile m ) {
        if( m == eMissile.torpedo ) return Trl.Get("tTorpedo");
        int off = 0;
        switch( m ) {
            case eMissile.bombMed:  off=1; break;
            case eMissile.bombBig:  off=2; break;
            case eMissile.bombHuge: off=3; break;
        }
		int n = Player.GetNation();   // 0-US  1-EN  2-RU  3-GER 4-JAP

        // Each nation has four names in bombName, in the order of the nation numbers, and off
        // picks the size. Nation 2 with bombBig gives index 10. Any other missile type uses the
        // smallest size.
        return bombName[ n*4 + off ];
    }

    public string GetPlaneParamText( PlaneBody pb, PlayerPlane pp ) {
        if( pb == null ) return "";
        Hull hull = pb.GetComponent<Hull>();
        if( hull == null ) return "";

        int n = pb.maxSpeed;
		string climb = ""+pb.climbAngle+"°";
        if( pp != null && pp.GetUpgrade( (int)eUpgrade.enginePower ) != 0 ) {
            // Each engine-power level adds 3 degrees of climb, so level 2 shows "+6°".
            int bonus = pp.GetUpgrade( (int)eUpgrade.enginePower )*3;
            climb = climb+"+"+(bonus)+"°";
        }

		string stall = "" + pb.overdrive;
        if( pp != null && pp.GetUpgrade( (int)eUpgrade.engineCooling ) != 0 ) {
            int bonus = pp.GetUpgrade( (int)eUpgrade.engineCooling );
            stall = stall+"+"+(bonus);
        }

        string hp = null;
        // HP is shown as current/max only when the plane is damaged. Shop planes show max HP.
        if( pp != null && pp.HP < hull.maxHP ) {
            hp = ""+pp.HP+"/"+hull.maxHP;
        }
        else {
            hp = ""+hull.maxHP;
        }
        string armor = ""+hull.armor;
        if( pp != null && pp.GetUpgrade( (int)eUpgrade.armor ) != 0 ) {
            armor = armor+"+"+pp.GetUpgrade( (int)eUpgrade.armor );
        }


        string sGun = "-";
        string sRockets = sGun;
        string sAmmo = sGun;
        string sBombs = sGun;
        string sTorpedos = sGun;
        if( pb.cannon != null ) {
            sGun = ""+pb.cannon.barrelsCount+"x";
        }


        // rockets
		RocketBay rb = pb.GetComponent<RocketBay>();
		if( rb != null ) {
			sRockets = ""+rb.rockets;
		}

        // bombs
		BombBay bb= pb.GetComponent<BombBay>();

        // Buttons 0 to 3 are loadout choices and button 4 is the marker placed on the selected
        // one. All are hidden first so loadouts a plane lacks stay hidden.
        bombButtons[0].SetActive(false);
        bombButtons[1].SetActive(false);
        bombButtons[2].SetActive(false);
        bombButtons[3].SetActive(false);
        bombButtons[4].SetActive(false);
		if( bb != null && inShop == false ) {
			for ( int i = 0; i < bb.loadout.Length; i++ ) {
                bombButtons[i].SetActive(true);
				int bombs = bb.loadout[i].bombs;
				int rockets = bb.loadout[i].rockets;
                string s1 = "";
                if( bombs > 0 ) s1 = s1 + bombs+"x "+ GetBombName( bb.loadout[i].bombType );
                if( rockets > 0 && bombs>0 ) s1=s1+"\n";
                if( rockets > 0 ) s1 = s1 + rockets+"x "+ Trl.Get("tRocket");
                bombButtons[i].GetComponent<TextMesh>().text = s1;
            }
            bombButtons[4].SetActive(true);
            // The marker sits slightly in front of the button for the current loadout.
            bombButtons[4].transform.position = bombButtons[pp.loadoutID].transform.position+new Vector3(0, 0, -0.2f );
        }

		if( bb != null ) {
			sBombs = ""+bb.kg+" kg";
		}

        // cannon
        Cannon20mm c20 = pb.GetComponent<Cannon20mm>();
        string sCaliber = "20";
        if( c20 != null ) {
            sCaliber = ""+c20.caliber;
            sAmmo = ""+c20.barrelsCount+"x "+c20.ammo;
			if( pp != null && pp.GetUpgrade( (int)eUpgrade.cannonAmmp20mm ) != 0 ) {
                // Each ammo upgrade level adds 30% of base ammo, truncated. Level 2 with 100
                // rounds shows "+60".
                int extra = (int)( pp.GetUpgrade( (int)eUpgrade.cannonAmmp20mm )*c20.ammo*0.3f );
                sAmmo += "+" + extra;
			}
        }


        // torpedos
		TorpedoBay tb = pb.GetComponent<TorpedoBay>();
		if( tb != null ) {
			sTorpedos = ""+tb.torpedos;
		}


        paramsListTM.text = Trl.GetFormat("tPlaneParams",sCaliber);

		string sFuel;
        if( pp != null )
            sFuel = ""+(pp.GetFuel());
        else
            sFuel = ""+(pb.GetFuel(0));

        // Speed is in metres per second. 100 m/s shows as 360 km/h.
        n = (int)( n * 3.6f );  // m/s => km/h



        // One value per line, with blank lines separating the crew and fuel, flight and hull, and
        // weapon groups.
        return pb.pilotType.Length+"\n"+sFuel+"\n\n"+n+"km/h\n"+climb+"\n"+stall+"s\n"+hp+"\n"+armor+"\n\n"+sGun+"\n"+sAmmo+"\n"+sRockets+"\n"+sBombs+"\n"+sTorpedos;
    }

    public void Update() {
    }

}
