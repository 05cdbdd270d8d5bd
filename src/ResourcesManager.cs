/*
 * Holds the prefabs, sprites and data tables that other code reads through a persistent singleton,
 * and loads the parts that are not assigned in the inspector. Awake loads the explosion prefab and
 * the power-up icons from Resources, keyed by sprite name. Start then loads the localized taunts
 * and builds the tank rider table from the "TankRidersData" sheet, after which it loads the rider
 * preview sprites. Code that reads the rider table or taunts before this object's Start has run
 * finds them not yet filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesManager : PersistentSingleton<ResourcesManager>
{
	[Header("General")]
	public LineRenderer TrajectoryLine;
	public WorldSpacePopup WorldSpacePopupPrefab;
	public Sprite DefaultFacebookPicture;
    public List<GameObject> LevelTiles;
    [Header("Tank Riders")]
	public List<TankRider> tankRiders;
	/// <summary>
	/// Keyed by rider type. Unity does not serialize dictionaries, so this stays null until
	/// LoadTankRiderData assigns it in Start.
	/// </summary>
	public Dictionary<TankRider.Type, TankRiderData> tankRiderDataList;
    [HideInInspector]
    public GameObject explosion; 
    [HideInInspector]
    public List<string> taunts; 

	[Header("Interactables")]
    public GameObject PowerupPickup;
	public Checkpoint Checkpoint;
	public Checkpoint FinishLine;
	public IntelParticle IntelParticle;

	[Header("PowerUps")]
	public AfterShock SmashAfterShock;
	public PowerUpEndAnimation PowerupEndAnimation;

    [Header("PowerupHints")]
    public GameObject balloonsHintPrefab;
    public GameObject bombardHintPrefab;
    public GameObject dashHintPrefab;
    public GameObject doubleJumpHintPrefab;
    public GameObject smashHintPrefab;
    public GameObject massEffectHintPrefab;
    public GameObject gunbladeHintPrefab;

    [Header("Projectiles")]
	public GameObject playerBullet;
	public GameObject enemyBullet;
	public GameObject massEffectProjectile;
	public GameObject rapidFireBullet;
	public GameObject bigRapidFireBullet;
	public GameObject bigBullet1;
	public GameObject bigBullet2;
	public GameObject playerBomb;
	public GameObject mine;
	public GameObject enemyMissile;

	/// <summary>
	/// Both sprite tables are keyed by each sprite's asset name, as loaded from their Resources
	/// folders.
	/// </summary>
	public Dictionary<string, Sprite> powerUpsSprites;
	public Dictionary<string, Sprite> tankRiderSprites;


	public override void Awake()
	{
		base.Awake();
		explosion = Resources.Load("Explosion") as GameObject;

		powerUpsSprites = new Dictionary<string, Sprite>();
		var icons = Resources.LoadAll<Sprite>("Textures/smdt_powerups");
		foreach (var icon in icons)
		{
			// Dictionary.Add throws on a repeated sprite name, which would end Awake before any
			// later sprites are added.
			powerUpsSprites.Add(icon.name, icon);
		}
	}

	void Start()
	{
		LoadTaunts();
		LoadTankRiderData();
	}

	void LoadTankRiderData()
	{
		tankRiderDataList = new Dictionary<TankRider.Type, TankRiderData>();

		// Each row is a string array read by column: 0 is the type name, 1 and 2 are text
		// references for name and description, 3 is the coin price, 4 and 5 are icon names, and 6
		// and 7 are flags where "1" means true. The row key becomes the ID.
		var raw = SheetManager.Dictionaries["TankRidersData"];
		foreach (var kvp in raw)
		{
			// Parse the type, can throw an exception if the enum value is not defined
			TankRider.Type type;
			try
			{
				// Enum.Parse throws ArgumentException on an empty or unknown name, and that row is
				// skipped. It also accepts numeric strings such as "7" even when no member has
				// that value, which is why IsDefined is checked next.
				type = (TankRider.Type)System.Enum.Parse(typeof(TankRider.Type), kvp.Value[0]);
			}
			catch (System.ArgumentException e)
			{
				Debug.LogError(e.Message);
				continue;
			}

			// Only load it if the enum was defined
			if (System.Enum.IsDefined(typeof(TankRider.Type), type))
			{
				// The price and flag columns go through int.Parse. A non-numeric value throws
				// FormatException, which is not caught here.
				var data = new TankRiderData()
				{
					RiderType = type,

					ID = kvp.Key,
					Name = SheetManager.GetTextFromReference(kvp.Value[1]),
					Description = SheetManager.GetTextFromReference(kvp.Value[2]),
					PriceCoins = int.Parse(kvp.Value[3]),
					PreviewIconName = kvp.Value[4],
					IconName = kvp.Value[5],
					Starter = int.Parse(kvp.Value[6]) == 1,
					Disabled = int.Parse(kvp.Value[7]) == 1,
				};
				// Each type may appear in one row only, because Add throws on a second row with
				// the same type.
				tankRiderDataList.Add(type, data);
                // Starters are owned from the start; a bought rider keeps its saved flag.
                if (data.Starter) PersistentSingleton<PlayerData>.Instance.UnlockedRiders[type] = 1;
            }
			else
			{
				Debug.LogError("TankRidersData CSV file contains unknown or empty type of tank rider");
			}
		}

		// Load tank rider sprites
		tankRiderSprites = new Dictionary<string, Sprite>();

		var icons = Resources.LoadAll<Sprite>("Textures/TankRiderPreviews");
		foreach (var icon in icons)
		{
			tankRiderSprites.Add(icon.name, icon);
		}
	}

    /// <summary>
    /// Collects taunts from consecutive localization keys until the first missing one.
    /// </summary>
    void LoadTaunts()
    {
        taunts = new List<string>();
        int i = 0;
        bool valid = true;
        while (valid)
        {
            // Builds keys {lbl_enemy_taunt_00}, {lbl_enemy_taunt_01} and so on, padding the number
            // to two digits. If 00 to 04 exist and 05 does not, five taunts load and the loop
            // ends. A gap in the numbering therefore ends the list, even if higher keys exist.
            string taunt = SheetManager.ReplaceText("{lbl_enemy_taunt_" + ((i).ToString()).PadLeft(2, '0') + "}", "locsheet", out valid);
            if (valid)
            {
                taunts.Add(taunt);
                i++;
            }
            else
                break;
        }
    }

    /// <summary>
    /// Any power-up type without a case here returns null, so callers must handle a missing hint.
    /// </summary>
    public GameObject GetPowerupHint(PowerUpData.PowerUpType powerupType)
    {
        switch (powerupType)
        {
            case PowerUpData.PowerUpType.BALLOONS: return balloonsHintPrefab;
            case PowerUpData.PowerUpType.SMASH: return smashHintPrefab;
            case PowerUpData.PowerUpType.DASH: return dashHintPrefab;
            case PowerUpData.PowerUpType.MASS_EFFECT: return massEffectHintPrefab;
            case PowerUpData.PowerUpType.GUNBLADE: return gunbladeHintPrefab;
            case PowerUpData.PowerUpType.BOMBARD: return bombardHintPrefab;
            case PowerUpData.PowerUpType.DOUBLE_JUMP: return doubleJumpHintPrefab;
            default: return null;
        }
    } 
}
