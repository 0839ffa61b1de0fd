/*
 * Drives a companion pet: SetPet picks its model, skin and skills from UpgradesManager, Update
 * fires those skills on a shared cooldown, and FixedUpdate moves the body. Skills reach movement
 * through shared fields: the headbutt sets targetPos, which FixedUpdate chases until arrival, and
 * the shield sets isShield, which pins the pet to the player. The pet stays still until SetPet
 * sets isActive, and Start must have filled the pets list before SetPet hides models.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FairyIA : MonoBehaviour {
	public GameObject Cherry;
	public GameObject Blueberry;
	public GameObject Banana;
	public GameObject Apple;
	public 	GameObject			SkullSkin;
	public 	GameObject		RatSkin;
	public	GameObject		miniKillemhallSkin;
	public GameObject 		ParrotSkinGreen;
	public GameObject 		ParrotSkinRed;
	public GameObject 		ParrotSkinYellow;
	public GameObject 		ParrotSkinBlue;
	public GameObject 		PlantSkinGreen;
	public GameObject 		PlantSkinRed;
	public GameObject 		PlantSkinYellow;
	public GameObject 		PlantSkinBlue;
	public GameObject 		EyeSkinBlue;
	public GameObject 		EyeSkinGreen;
	public GameObject 		EyeSkinYellow;
	public GameObject 		EyeSkinRed;

	public PetUpgrade	myUpgrade;
	public PetUpgrade	myOtherUpgrade;
	public bool 		canPetUpgrade;
	public float 		petUpgradeCooldown;
	public PetType 		selectedPet;

	public GameObject 	headbuttFX;
	public GameObject 	defenseFX;
	public PersistenceDamage headButtDamage;

	public SecondaryFairyIA secondaryPetAI;
	
	/// <summary>
	/// Every model and skin object, filled in Start, so SetPet and CheckEnables can hide or count
	/// them all together.
	/// </summary>
	private List<GameObject> pets = new List<GameObject>();

	public float speedModifier = -2;
	public float rotateSpeed = 1f;

	private Rigidbody 	rb;
	private bool 		isActive;
	/// <summary>
	/// Seconds waited since the last skill; petUpgradeCooldown is the goal, and each skill sets a
	/// new goal for the wait after it.
	/// </summary>
	private float 		currCooldown;
	/// <summary>
	/// Vector3.zero means no headbutt target; any other value is a point that FixedUpdate charges
	/// toward.
	/// </summary>
	private Vector3 	targetPos;
	public 	bool 		isShield;

    void Start () {
		rb = GetComponent<Rigidbody>();
		pets.Add(Cherry);
		pets.Add(Blueberry);
		pets.Add(Banana);
		pets.Add(Apple);
		pets.Add(SkullSkin);
		pets.Add(miniKillemhallSkin);
		pets.Add(RatSkin);
		pets.Add(ParrotSkinGreen);
		pets.Add(ParrotSkinRed);
		pets.Add(ParrotSkinYellow);
		pets.Add(ParrotSkinBlue);
		pets.Add(PlantSkinGreen);
		pets.Add(PlantSkinRed);
		pets.Add(PlantSkinYellow);
		pets.Add(PlantSkinBlue);
		pets.Add(EyeSkinGreen);
		pets.Add(EyeSkinRed);
		pets.Add(EyeSkinYellow);
		pets.Add(EyeSkinBlue);
    }

	void Update () {
		// Counting stops once ready and restarts from 0, so leftover time does not carry into the
		// next cooldown.
		if(!canPetUpgrade) {
			currCooldown += Time.deltaTime;
			if(currCooldown >= petUpgradeCooldown) {
				canPetUpgrade = true;
				currCooldown = 0;
			}
		}
		// Every matching skill fires in the same frame. Each one sets canPetUpgrade false and
		// writes petUpgradeCooldown, so the last one fired sets the wait, e.g. fireball (5) then
		// headbutt (3) leaves 3.
		if(canPetUpgrade) {
			// Only myUpgrade is null-checked here; CanDo then also matches the second skill and
			// the secondary pet's skill.
			if(myUpgrade != null) {
				if(CanDo("petCherryHealth")) {
					DoFireball();
				}
				if(CanDo("petBlueberrySkillPower")) {
					DoIceAttack();
				}
				if(CanDo("petBlueberryDefense")) {
					DoElectricAttack();
				}
				if(CanDo("petCherryDefense")) {
					DoHeadbuttAttack();
				}
				if(CanDo("petBananaSkillPower")) {
					DoShield();
				}
			}
		}
	}

	void FixedUpdate () {
		if(isActive) {
			// Headbutt mode: charge until within 0.5 units, then clear the target and turn off the
			// effect and the damage.
			if(targetPos != Vector3.zero) {
				if(Vector3.Distance(targetPos, transform.position) < 0.5f) {
					targetPos = Vector3.zero;
					headbuttFX.SetActive(false);
					headButtDamage.StopDamage();
				}else {
					headbuttFX.SetActive(true);
					headButtDamage.StartDamage();
					Vector3 relativePos = targetPos;
					relativePos.y = transform.position.y;
					Quaternion rotation = Quaternion.LookRotation( relativePos - transform.position);
					rb.rotation = rotation;
					// Charges at six times the follow speed, e.g. baseSpeed 5 with speedModifier
					// -2 gives 3 for following and 18 here.
					rb.velocity = transform.forward * ((GameController.Instance.player.states.baseSpeed + speedModifier) * 6);
				}
			}else {
				// Shield snaps the pet to the player's x, z and rotation each step, keeping its
				// own height.
				if(isShield) {
					defenseFX.SetActive(true);
					transform.rotation = GameController.Instance.player.transform.rotation;
					transform.position = new Vector3(GameController.Instance.player.transform.position.x, transform.position.y, GameController.Instance.player.transform.position.z);
				}else {
					defenseFX.SetActive(false);
				}
				// Beyond 3 units the pet turns smoothly toward the player and moves forward;
				// within 3 units the velocity is left as it was.
				if(GameController.Instance.player != null && Vector3.Distance(transform.position, GameController.Instance.player.transform.position) > 3) {
					Vector3 relativePos = GameController.Instance.player.transform.position;
					relativePos.y = transform.position.y;
					Quaternion rotation = Quaternion.LookRotation(relativePos - transform.position);
    				rb.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.fixedDeltaTime * rotateSpeed);
					rb.velocity = transform.forward * (GameController.Instance.player.states.baseSpeed + speedModifier);
				}
			}
			
			// Runs in every active step, so the height tracks the player's height plus 0.5 in any
			// mode.
			if(GameController.Instance.player != null) {
				transform.position = new Vector3(transform.position.x,GameController.Instance.player.transform.position.y + 0.5f, transform.position.z);
			}
		}
    }

	/// <summary>
	/// Unparents the pet and loads its skill, plus a second random skill if Superpets is unlocked
	/// and a secondary pet if BeastsLord is unlocked. It then shows one model: the base model for
	/// the four known types, replaced by a skin model when a skin other than petNormal is chosen.
	/// Any other PetType leaves all models hidden and isActive false, so FixedUpdate does nothing.
	/// </summary>
	public void SetPet(PetType pet) {
		transform.parent = null;
		isActive = true;
		selectedPet = pet;
		myUpgrade = UpgradesManager.Instance.GetSelectedPetSkillByPet(pet);
		if(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Superpets).currentLevel > 0) {
			myOtherUpgrade = UpgradesManager.Instance.GetRandomUnblockedPetSkills(myUpgrade);
		}
		// The secondary pet is shown only when a pet is returned; otherwise its state is left
		// unchanged.
		if(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.BeastsLord).currentLevel > 0) {
			PetUpgrade up = UpgradesManager.Instance.GetRandomUnblockedPet(pet);
			if(up != null) {
				secondaryPetAI.gameObject.SetActive(true);
				secondaryPetAI.SetPet(up.type);
			}
		}
		foreach(GameObject obj in pets) {
			obj.SetActive(false);
		}
		if(pet == PetType.Cherry) {
			Cherry.SetActive(true);
		}else if(pet == PetType.Blueberry) {
			Blueberry.SetActive(true);
		}else if(pet == PetType.Banana) {
			Banana.SetActive(true);
		}else if(pet == PetType.Apple) {
			Apple.SetActive(true);
		}else {
			isActive = false;
		}

		if(isActive) {
			SkinData skin = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Pet);
			// Coloured skins follow the pet type: Cherry red, Blueberry blue, Banana yellow, Apple
			// green. The skull, rat and miniKillemhall skins are the same for every pet, and an
			// unmatched key leaves every model hidden.
			if(skin != null && !skin.nameKey.Equals("petNormal")) {

				foreach(GameObject obj in pets) {
					obj.SetActive(false);
				}

				switch (skin.nameKey) {
					case "petParrot":
						if(pet == PetType.Cherry) {
							ParrotSkinRed.SetActive(true);
						}else if(pet == PetType.Blueberry) {
							ParrotSkinBlue.SetActive(true);
						}else if(pet == PetType.Banana) {
							ParrotSkinYellow.SetActive(true);
						}else if(pet == PetType.Apple) {
							ParrotSkinGreen.SetActive(true);
						}
						break;
					case "petPlant":
						if(pet == PetType.Cherry) {
							PlantSkinRed.SetActive(true);
						}else if(pet == PetType.Blueberry) {
							PlantSkinBlue.SetActive(true);
						}else if(pet == PetType.Banana) {
							PlantSkinYellow.SetActive(true);
						}else if(pet == PetType.Apple) {
							PlantSkinGreen.SetActive(true);
						}
						break;
					case "petEye":
						if(pet == PetType.Cherry) {
							EyeSkinRed.SetActive(true);
						}else if(pet == PetType.Blueberry) {
							EyeSkinBlue.SetActive(true);
						}else if(pet == PetType.Banana) {
							EyeSkinYellow.SetActive(true);
						}else if(pet == PetType.Apple) {
							EyeSkinGreen.SetActive(true);
						}
						break;
					case "petSkull":
						SkullSkin.SetActive(true);
						break;
					case "petRat":
						RatSkin.SetActive(true);
						break;
					case "petMiniKillemhall":
						miniKillemhallSkin.SetActive(true);
						break;
					default:
						break;
				}


			}
		}

	}

	/// <summary>
	/// Checks the main skill, then the second skill, then the secondary pet's skill, and returns
	/// true if any key matches. secondaryPetAI must be assigned, since it is read whenever the
	/// first two do not match.
	/// </summary>
	public bool CanDo(string petPowerId) {
		bool can = false;
		if(myUpgrade != null && !	string.IsNullOrEmpty(myUpgrade.nameKey) && myUpgrade.nameKey.Equals(petPowerId)) {
			can = true;
		}else if(myOtherUpgrade != null && !string.IsNullOrEmpty(myOtherUpgrade.nameKey) && myOtherUpgrade.nameKey.Equals(petPowerId)) {
			can = true;
		}else if(secondaryPetAI.myUpgrade != null && !string.IsNullOrEmpty(secondaryPetAI.myUpgrade.nameKey) && secondaryPetAI.myUpgrade.nameKey.Equals(petPowerId)) {
			can = true;
		}
		return can;
	}

	private void DoFireball() {
		// Each skill starts its cooldown before looking for an enemy, so finding no target still
		// costs the full wait.
		canPetUpgrade = false;
		petUpgradeCooldown = 5;
		//Fireball
		Transform nearestEnemy = GetNearestEnemy(10);
		if(nearestEnemy != null && GameController.Instance.player != null) {
			// Aims flat at the nearest enemy within 10 units, using the pet's own height.
			Vector3 relativePos = nearestEnemy.position;
			relativePos.y = transform.position.y;
			Quaternion rotation = Quaternion.LookRotation( relativePos - transform.position);

			GameObject it = ObjectPooler.Instance.SpawnFromPool("FireballBullet", transform.position, rotation);
			// The bullet takes the player's layer and tag, and its values are all set before
			// OnObjectSpawn.
			it.layer = GameController.Instance.player.gameObject.layer;
			it.tag = GameController.Instance.player.tag;
			IBullet bullet = it.GetComponent<IBullet>();
			bullet.tagName = "FireballBullet";
			bullet.speed = 15f;
			bullet.lifeTime = 5f;
			bullet.impulseForce = 10;
			bullet.damage = 8f;
			bullet.OnObjectSpawn();
        }
	}

	private void DoIceAttack() {
		canPetUpgrade = false;
		petUpgradeCooldown = 7;
		//Ice Attack
		Transform nearestEnemy = GetNearestEnemy(10);
		if(nearestEnemy == null) {
			return;
		}
		// Spawns at the pet's x and z but 0.9 below the player's y, as a stationary hit that lasts
		// 0.25 seconds.
		GameObject it = ObjectPooler.Instance.SpawnFromPool("IceAttack", new Vector3(transform.position.x, GameController.Instance.player.transform.position.y - 0.9f, transform.position.z), Quaternion.identity);
		it.layer = GameController.Instance.player.gameObject.layer;
		it.tag = GameController.Instance.player.tag;
		IBullet  bullet = it.GetComponent<IBullet>();
		bullet.tagName = "IceAttack";
		bullet.speed = 0;
		bullet.lifeTime = 0.25f;
		bullet.impulseForce = 0;
		bullet.damage = -1111f;
		bullet.OnObjectSpawn();
	}

	private void DoElectricAttack() {
		canPetUpgrade = false;
		petUpgradeCooldown = 7;
		Transform nearestEnemy = GetNearestEnemy(10);
		if(nearestEnemy == null) {
			return;
		}
		// Same placement, speed and lifetime as the ice attack, with damage 4.
		GameObject it = ObjectPooler.Instance.SpawnFromPool("ElectricAttack", new Vector3(transform.position.x, GameController.Instance.player.transform.position.y - 0.9f, transform.position.z), Quaternion.identity);
		it.layer = GameController.Instance.player.gameObject.layer;
		it.tag = GameController.Instance.player.tag;
		IBullet  bullet = it.GetComponent<IBullet>();
		bullet.tagName = "ElectricAttack";
		bullet.speed = 0;
		bullet.lifeTime = 0.25f;
		bullet.impulseForce = 0;
		bullet.damage = 4f;
		bullet.OnObjectSpawn();
	}

	private void DoHeadbuttAttack() {
		canPetUpgrade = false;
		petUpgradeCooldown = 3;
		Transform nearestEnemy = GetNearestEnemy(10);
		// A charge already under way is not replaced.
		if(nearestEnemy == null || targetPos != Vector3.zero) {
			return;
		}
		// Only the x and z of a point on a 5-unit sphere are used, so the target lies at most 5
		// units from the player horizontally, at the pet's height.
		Vector3 offset = (Random.onUnitSphere * 5f);
		targetPos = new Vector3(GameController.Instance.player.transform.position.x + offset.x, transform.position.y, GameController.Instance.player.transform.position.z + offset.z);
	}

	private void DoShield() {
		canPetUpgrade = false;
		petUpgradeCooldown = 10;
		Transform nearestEnemy = GetNearestEnemy(10);
		if(nearestEnemy == null) {
			// isShield keeps its value until the next shield roll; having no enemy within 10 units
			// turns it off.
			isShield = false;
			return;
		}
		isShield = true;
	}

	Transform GetNearestEnemy(float distance)
    {
        Transform closest = null;
		List<Transform> enemies = new List<Transform>();
		// Layer mask for layer 10 only: 1 << 10 is 1024.
		int layerMask = 1 << 10;
		Collider[] cols = Physics.OverlapSphere(transform.position, distance, layerMask);
		foreach(Collider col in cols) {
			// Several colliders can belong to one Character, so transforms are deduplicated.
			if(col.CompareTag("Enemy")) {
				Character c = col.GetComponent<Character>();
				if(c != null && !enemies.Contains(c.transform)) {
					enemies.Add(c.transform);
				}
			}
		}

		// Sorted nearest first; the first entry is returned, or null when the list is empty.
		enemies.Sort(delegate(Transform p2, Transform p1) {
				return Vector3.Distance(p2.position,this.transform.position).CompareTo(Vector3.Distance(p1.position,this.transform.position));
			});

		if(enemies.Count > 0) {
			closest = enemies[0];
		}
        return closest;
    }

	/// <summary>
	/// Counts visible models and, if more than one is visible, reruns SetPet with the stored type,
	/// which also reloads the skills and the secondary pet.
	/// </summary>
	private void CheckEnables() {
		int amountActive = 0;
		foreach(GameObject obj in pets) {
			if(obj.activeInHierarchy) {
				amountActive++;
			}
		}
		if(amountActive > 1) {
			Debug.Log("Two pet skin active !!");
			SetPet(selectedPet);
		}
	}
}
