/*
 * Keeps the player's coin, premium currency, power-up and box counts on one object that persists
 * across scenes. Every property setter stores the value and then raises a parameterless static
 * event. Listeners get no value with the event, so they read the current count back through the
 * getter or through GetResourceValue. Only Coins can be reached through the ResourcesType lookup;
 * the other counts are read and written through their properties.
 */
using UnityEngine;

public class ResourcesManager : MonoBehaviour {
	int coins;
	int kulumutxu;
	int magnet; //The powers used for the player are: magnet, shield, sprint and whistle.
	int shield;
	int sprint;
	int whistle;

	int superheroBoxes;
	int celebritiesBoxes;
	/// <summary>
	/// Set by the first ResourcesManager to run Awake; any later copy destroys itself and leaves
	/// this reference unchanged.
	/// </summary>
	public static ResourcesManager instance;

	#region Events
	public static event ResourceAction OnCoinsChange;
	public static event ResourceAction OnKulumutxuChange;
	public static event ResourceAction OnSuperheroBoxesChange;
	public static event ResourceAction OnCelebritiesBoxesChange;
	public static event ResourceAction OnShopBoxesChange;
	public static event ResourceAction OnMagnetChange;
	public static event ResourceAction OnShieldChange;
	public static event ResourceAction OnSprintChange;
	public static event ResourceAction OnWhistleChange;
	#endregion
	#region Getters and Sets
	public int Coins {
		// The event fires on every assignment, even when the value is the same, and a compound
		// "Coins += 100" reads and then writes, so it raises it once.
		set{coins = value; if(OnCoinsChange != null){OnCoinsChange();}}
		get{return coins;}
	}
	public int Kulumutxu {
		set{kulumutxu = value; if(OnKulumutxuChange != null){OnKulumutxuChange();}}
		get{return kulumutxu;}
	}
	public int Shield {
		set{shield = value; if(OnShieldChange != null){OnShieldChange();}}
		get{return shield;}
	}
	public int Magnet {
		set{magnet = value; if(OnMagnetChange != null){OnMagnetChange();}}
		get{return magnet;}
	}
	public int Sprint {
		set{sprint = value; if(OnSprintChange != null){OnSprintChange();}}
		get{return sprint;}
	}
	public int Whistle {
		set{whistle = value; if(OnWhistleChange != null){OnWhistleChange();}}
		get{return whistle;}
	}
	/// <summary>
	/// Derived total with no setter; for example 2 superhero and 3 celebrity boxes give 5. Both box
	/// setters raise OnShopBoxesChange so listeners of the total stay current.
	/// </summary>
	public int ShopBoxes {
		get{return superheroBoxes + celebritiesBoxes;}
	}
	public int SuperheroBoxes {
		set{superheroBoxes = value; if(OnSuperheroBoxesChange != null){OnSuperheroBoxesChange();} if(OnShopBoxesChange != null){OnShopBoxesChange();}}
		get{return superheroBoxes;}
	}
	public int CelebrityBoxes {
		set{celebritiesBoxes = value; if(OnCelebritiesBoxesChange != null){OnCelebritiesBoxesChange();} if(OnShopBoxesChange != null){OnShopBoxesChange();}}
		get{return celebritiesBoxes;}
	}
	#endregion
	public delegate void ResourceAction();

	public void Awake() {
		//Singleton to optimize access in other scripts.
		if (instance == null) {
			instance = this;
		} 
		else if (instance != this) {
			// A second manager, for example one loaded again with its scene, removes its own game
			// object so the first instance stays the one in use.
			Destroy(gameObject);    
		}
		// Keeps the manager alive across scene loads, so the counts survive moving between menus
		// and races.
		DontDestroyOnLoad(this);
	}

	public int GetResourceValue(ResourcesType resource){
		//Method used to get the current value of the different resources in the game.
		switch (resource) {
		case ResourcesType.Coins:
			return Coins;
		}
		Debug.LogWarning("Resource not found :"+ resource.ToString());
		return 0;
	}

	public void SetResourceValue(ResourcesType resource, int value){
		//Method used to set the current value of the different resources in the game.
		switch (resource) {
		case ResourcesType.Coins:
			Coins = value;
			break;
		default:
			// Unmapped types log a warning and leave every count unchanged.
			Debug.LogWarning("Resource not found :"+ resource.ToString());
			break;
		}
	}
}
