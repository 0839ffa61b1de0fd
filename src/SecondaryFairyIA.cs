/*
 * Drives a companion pet that shows one model chosen by pet type and selected skin, follows the
 * player through its Rigidbody, and periodically uses one ability picked by its pet upgrade's name
 * key. SetPet activates it; until then isActive is false and FixedUpdate does nothing. Update
 * counts down a cooldown, and when it is ready the matching ability runs, clears canPetUpgrade and
 * sets the next cooldown length. FixedUpdate dashes toward a headbutt target, sits on the player
 * while shielding, or steers toward the player when more than 3 units away, and it pins the pet's
 * height to the player's.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecondaryFairyIA : MonoBehaviour
{
    public GameObject Cherry;
    public GameObject Blueberry;
    public GameObject Banana;
    public GameObject Apple;

    public GameObject SkullSkin;
    public GameObject RatSkin;
    public GameObject miniKillemhallSkin;

    public GameObject ParrotSkinGreen;
    public GameObject ParrotSkinRed;
    public GameObject ParrotSkinYellow;
    public GameObject ParrotSkinBlue;
    public GameObject PlantSkinGreen;
    public GameObject PlantSkinRed;
    public GameObject PlantSkinYellow;
    public GameObject PlantSkinBlue;
    public GameObject EyeSkinBlue;
    public GameObject EyeSkinGreen;
    public GameObject EyeSkinYellow;
    public GameObject EyeSkinRed;

    /// <summary>
    /// Pet skill for the current pet; its nameKey selects which ability Update triggers, and null
    /// disables every ability.
    /// </summary>
    public PetUpgrade myUpgrade;
    /// <summary>
    /// Turns true when the cooldown has run out; each ability sets it back to false.
    /// </summary>
    public bool canPetUpgrade = false;
    /// <summary>
    /// Length of the next wait. Each ability sets its own value (3, 5, 7 or 10 seconds), so the
    /// wait follows whichever ability ran last.
    /// </summary>
    public float petUpgradeCooldown;
    public PetType selectedPet;
    
    public GameObject headbuttFX;
    public GameObject defenseFX;

    public PersistenceDamage headButtDamage;

    private Rigidbody rb;
    private bool isActive = false;
    /// <summary>
    /// Seconds accumulated since canPetUpgrade went false; it returns to 0 once it reaches
    /// petUpgradeCooldown.
    /// </summary>
    private float currCooldown;
    /// <summary>
    /// Headbutt destination. Vector3.zero means no headbutt is in progress, and FixedUpdate clears
    /// it on arrival.
    /// </summary>
    private Vector3 targetPos;

    /// <summary>
    /// While true, FixedUpdate snaps the pet onto the player and shows defenseFX; DoShield decides
    /// it on each use.
    /// </summary>
    public bool isShield = false;
    /// <summary>
    /// Added to the player's base speed for pet movement; with a base speed of 5, the pet follows
    /// at 3 units/s.
    /// </summary>
    public float speedModifier = -2f;
    /// <summary>
    /// Scales the per-step slerp toward the player while following.
    /// </summary>
    public float rotateSpeed = 1f;

    /// <summary>
    /// Every model object, used to hide them all before one is shown.
    /// </summary>
    private List<GameObject> pets = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        // SetPet also calls Start, so rb and the model list are ready even if SetPet runs before
        // Unity's own Start.
        this.rb = GetComponent<Rigidbody>();

        this.pets.Add(this.Cherry);
        this.pets.Add(this.Blueberry);
        this.pets.Add(this.Banana);
        this.pets.Add(this.Apple);
        this.pets.Add(this.SkullSkin);
        this.pets.Add(this.miniKillemhallSkin);
        this.pets.Add(this.RatSkin);
        this.pets.Add(this.ParrotSkinGreen);
        this.pets.Add(this.ParrotSkinRed);
        this.pets.Add(this.ParrotSkinYellow);
        this.pets.Add(this.ParrotSkinBlue);
        this.pets.Add(this.PlantSkinGreen);
        this.pets.Add(this.PlantSkinRed);
        this.pets.Add(this.PlantSkinYellow);
        this.pets.Add(this.PlantSkinBlue);
        this.pets.Add(this.EyeSkinGreen);
        this.pets.Add(this.EyeSkinRed);
        this.pets.Add(this.EyeSkinYellow);
        this.pets.Add(this.EyeSkinBlue);
    }

    // Update is called once per frame
    void Update()
    {
        // Cooldown example: after DoFireball sets 5 seconds, currCooldown grows by deltaTime each
        // frame; at 5 s or more, canPetUpgrade turns true and the counter restarts.
        if (!this.canPetUpgrade)
        {
            this.currCooldown += Time.deltaTime;
            if (this.currCooldown >= this.petUpgradeCooldown)
            {
                this.canPetUpgrade = true;
                this.currCooldown = 0f;
            }
            
        }

        // Each key is compared with myUpgrade.nameKey by exact match, so at most one branch fires
        // per frame, and the one that fires starts the next cooldown.
        if (this.canPetUpgrade && this.myUpgrade != null)
        {
            // Can do fireball ?
            if (this.CanDo("petCherryHealth"))
            {
                this.DoFireball();
            }

            // Can do Ice attack ?
            if (this.CanDo("petBlueberrySkillPower"))
            {
                this.DoIceAttack();
            }

            // Can do Electric attack ?
            if (this.CanDo("petBlueberryHealth"))
            {
                this.DoElectricAttack();
            }

            // Can do Headbutt attack ?
            if (this.CanDo("petCherryDefense"))
            {
                this.DoHeadbuttAttack();
            }

            // Can do Shield ?
            if (this.CanDo("petBananaSkillPower"))
            {
                this.DoShield();
            }
        }
    }

    void FixedUpdate()
    {
        // Only an activated pet moves; SetPet enables this for the four known pet types.
        if (this.isActive)
        {
            // calc velocity
            if (this.targetPos != Vector3.zero)
            {
                // Within 0.5 units the headbutt ends: the target is cleared, the effect hidden and
                // damage stopped. Otherwise the pet faces the target and rushes toward it.
                if (Vector3.Distance(this.targetPos, transform.position) < 0.5f)
                {
                    this.targetPos = Vector3.zero;
                    this.headbuttFX.SetActive(false);
                    this.headButtDamage.StopDamage();
                }
                else
                {
                    this.headbuttFX.SetActive(true);
                    this.headButtDamage.StartDamage();
                    // The target's height is flattened to the pet's so the rotation stays
                    // horizontal.
                    Vector3 targetPos = this.targetPos;
                    targetPos.y = transform.position.y;
                    Quaternion rotation = Quaternion.LookRotation(targetPos - transform.position);
                    rb.rotation = rotation;
                    // Example: a base speed of 5 and speedModifier -2 give (5 - 2) * 6 = 18
                    // units/s. Rotation is set directly rather than slerped, so the rush turns
                    // instantly.
                    rb.velocity = transform.forward * (GameController.Instance.player.states.baseSpeed + this.speedModifier) * 6;
                }
            }
            else
            {
                // Shield mode copies the player's rotation and x/z position on each physics step,
                // so the pet stays on top of the player.
                if (this.isShield)
                {
                    this.defenseFX.SetActive(true);
                    this.transform.rotation = GameController.Instance.player.transform.rotation;
                    this.transform.position = new Vector3(GameController.Instance.player.transform.position.x,
                        this.transform.position.y, GameController.Instance.player.transform.position.z);
                }
                else
                {
                    this.defenseFX.SetActive(false);
                }

                // Set another target
                if (GameController.Instance.player != null
                    && Vector3.Distance(transform.position, GameController.Instance.player.transform.position) > 3.0f)
                {
                    // Reached only beyond 3 units from the player; when closer, no velocity is set
                    // and the Rigidbody keeps what it had.
                    Vector3 targetPos = GameController.Instance.player.transform.position;
                    targetPos.y = transform.position.y;
                    Quaternion rotation = Quaternion.LookRotation(targetPos - transform.position);
                    // Turns part of the way on each step: with rotateSpeed 1 and a 0.02 s fixed
                    // step, it covers 2% of the remaining angle, then moves along the new forward
                    // direction.
                    rb.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.fixedDeltaTime * this.rotateSpeed);

                    rb.velocity = transform.forward * (GameController.Instance.player.states.baseSpeed + this.speedModifier);
                }
            }

            // height is player height
            if (GameController.Instance.player != null)
            {
                // Height is forced to the player's y plus 0.5 on each step, overriding any
                // vertical motion from the Rigidbody.
                transform.position = new Vector3(transform.position.x, 
                                             GameController.Instance.player.transform.position.y + 0.5f, 
                                             transform.position.z);
            }
        }
    }

    public void SetPet(PetType pet)
    {
        // Fetches rb and fills the model list before they are used below.
        this.Start();
        // Detaching from the parent lets the pet move on its own instead of following its former
        // parent's transform.
        this.transform.parent = null;
        this.isActive = true;
        this.selectedPet = pet;
        this.myUpgrade = UpgradesManager.Instance.GetSelectedPetSkillByPet(pet);

        // All models are hidden first so that only one stays visible.
        foreach (GameObject o in this.pets)
        {
            o.SetActive(false);
        }

        if (pet == PetType.Cherry)
        {
            this.Cherry.SetActive(true);
        }
        else if (pet == PetType.Blueberry)
        {
            this.Blueberry.SetActive(true);
        }
        else if (pet == PetType.Banana)
        {
            this.Banana.SetActive(true);
        }
        else if (pet == PetType.Apple)
        {
            this.Apple.SetActive(true);
        }
        else
        {
            // Any other pet type leaves every model hidden and the pet inactive, although
            // myUpgrade is still assigned.
            this.isActive = false;
        }
            
        if (this.isActive)
        {
            SkinData skin = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Pet);
            // With no selected skin, or with "petNormal", the base model stays; any other key
            // hides it and shows a variant instead.
            if (skin != null && !skin.nameKey.Equals("petNormal"))
            {
                // desactivate all aspects
                foreach (GameObject o in this.pets)
                {
                    o.SetActive(false);
                }

                switch (skin.nameKey)
                {
                    // Colour variants follow the pet: Cherry red, Blueberry blue, Banana yellow,
                    // Apple green.
                    case "petParrot": {
                            if (pet == PetType.Cherry)
                            {
                                this.ParrotSkinRed.SetActive(true);
                            }
                            else if (pet == PetType.Blueberry)
                            {
                                this.ParrotSkinBlue.SetActive(true);
                            }
                            else if (pet == PetType.Banana)
                            {
                                this.ParrotSkinYellow.SetActive(true);
                            }
                            else if (pet == PetType.Apple)
                            {
                                this.ParrotSkinGreen.SetActive(true);
                            }
                        }
                        break;
                    case "petPlant":
                        {
                            if (pet == PetType.Cherry)
                            {
                                this.PlantSkinRed.SetActive(true);
                            }
                            else if (pet == PetType.Blueberry)
                            {
                                this.PlantSkinBlue.SetActive(true);
                            }
                            else if (pet == PetType.Banana)
                            {
                                this.PlantSkinYellow.SetActive(true);
                            }
                            else if (pet == PetType.Apple)
                            {
                                this.PlantSkinGreen.SetActive(true);
                            }
                        }
                        break;
                    case "petEye":
                        {
                            if (pet == PetType.Cherry)
                            {
                                this.EyeSkinRed.SetActive(true);
                            }
                            else if (pet == PetType.Blueberry)
                            {
                                this.EyeSkinBlue.SetActive(true);
                            }
                            else if (pet == PetType.Banana)
                            {
                                this.EyeSkinYellow.SetActive(true);
                            }
                            else if (pet == PetType.Apple)
                            {
                                this.EyeSkinGreen.SetActive(true);
                            }
                        }
                        break;
                    // The skull, rat and miniKillemhall skins use one model for every pet type.
                    case "petSkull":
                        {
                            this.SkullSkin.SetActive(true);
                        }
                        break;
                    case "petRat":
                        {
                            this.RatSkin.SetActive(true);
                        }
                        break;
                    case "petMiniKillemhall":
                        {
                            this.miniKillemhallSkin.SetActive(true);
                        }
                        break;
                    // An unknown key leaves every model hidden.
                    default:
                        break;
                }
            }
        }
    }

    public bool CanDo(string petPowerId)
    {
        bool canDo = false;
        // True only when nameKey is non-empty and equals petPowerId exactly, case included; null
        // or empty keys never match.
        if (this.myUpgrade != null
            && !string.IsNullOrEmpty(this.myUpgrade.nameKey)
            && this.myUpgrade.nameKey.Equals(petPowerId))
        {
            canDo = true;
        }

        return canDo;
    }

    private void DoFireball()
    {
        // The cooldown is set before the enemy check, so a use with no target in range still costs
        // 5 seconds.
        this.canPetUpgrade = false;
        this.petUpgradeCooldown = 5f;

        Transform nearest = this.GetNearestEnemy(10f);
        if (nearest != null && GameController.Instance.player != null)
        {
            Vector3 targetPos = nearest.position;
            // Aimed at the nearest enemy within 10 units, with the height flattened to the pet's
            // so the shot flies level.
            targetPos.y = transform.position.y;
            Quaternion rotation = Quaternion.LookRotation(targetPos - transform.position);
            GameObject obj = ObjectPooler.Instance.SpawnFromPool("FireballBullet", transform.position, rotation);
            obj.layer = GameController.Instance.player.gameObject.layer;
            obj.tag = GameController.Instance.player.tag;
            IBullet bullet = obj.GetComponent<IBullet>();
            bullet.tagName = "FireballBullet";
            bullet.speed = 15f;
            bullet.lifeTime = 5f;
            bullet.impulseForce = 10f;
            bullet.damage = 8f;
            // OnObjectSpawn runs last, once speed, lifetime, force and damage hold this attack's
            // values.
            bullet.OnObjectSpawn();
        }
    }

    private void DoIceAttack()
    {
        this.canPetUpgrade = false;
        this.petUpgradeCooldown = 7f;

        Transform nearest = this.GetNearestEnemy(10f);
        if (nearest == null)
        {
            return;
        }

        // Placed under the pet at 0.9 below the player's y; a speed of 0 and a 0.25 s lifetime
        // make it a brief stationary hit.
        GameObject obj = ObjectPooler.Instance.SpawnFromPool("IceAttack",
                                                            new Vector3(transform.position.x,
                                                                        GameController.Instance.player.transform.position.y - 0.9f,
                                                                        transform.position.z),
                                                                        Quaternion.identity);
        obj.layer = GameController.Instance.player.gameObject.layer;
        obj.tag = GameController.Instance.player.tag;
        IBullet bullet = obj.GetComponent<IBullet>();
        bullet.tagName = "IceAttack";
        bullet.speed = 0f;
        bullet.lifeTime = 0.25f;
        bullet.impulseForce = 0f;
        bullet.damage = -1111f;
        bullet.OnObjectSpawn();
    }

    private void DoElectricAttack()
    {
        this.canPetUpgrade = false;
        this.petUpgradeCooldown = 7f;

        Transform nearest = this.GetNearestEnemy(10f);
        if (nearest == null)
        {
            return;
        }

        // Same placement and timing as the ice attack, with damage 4.
        GameObject obj = ObjectPooler.Instance.SpawnFromPool("ElectricAttack",
                                                            new Vector3(transform.position.x,
                                                                        GameController.Instance.player.transform.position.y - 0.9f,
                                                                        transform.position.z),
                                                                        Quaternion.identity);
        obj.layer = GameController.Instance.player.gameObject.layer;
        obj.tag = GameController.Instance.player.tag;
        IBullet bullet = obj.GetComponent<IBullet>();
        bullet.tagName = "ElectricAttack";
        bullet.speed = 0f;
        bullet.lifeTime = 0.25f;
        bullet.impulseForce = 0f;
        bullet.damage = 4f;
        bullet.OnObjectSpawn();
    }

    private void DoHeadbuttAttack()
    {
        this.canPetUpgrade = false;
        this.petUpgradeCooldown = 3f;

        Transform nearest = this.GetNearestEnemy(10f);
        // Skipped when no enemy is near or a headbutt is still running; the cooldown is spent
        // either way.
        if (nearest == null || this.targetPos != Vector3.zero)
        {
            return;
        }

        // onUnitSphere * 5 is a point on a radius-5 sphere. Only its x and z are used, so the
        // target lies up to 5 units from the player horizontally; for example, (3, 4, 0) gives
        // player.x + 3, player.z + 4. The target is near the player, not at the enemy.
        Vector3 randomPos = Random.onUnitSphere * 5f;
        this.targetPos = new Vector3(GameController.Instance.player.transform.position.x + randomPos.x, 
                                    transform.position.y, 
                                    GameController.Instance.player.transform.position.z + randomPos.z);
    }

    private void DoShield()
    {
        this.canPetUpgrade = false;
        this.petUpgradeCooldown = 10f;

        // Shield state is decided again on each use: on when an enemy is within 10 units, off
        // otherwise.
        Transform nearest = this.GetNearestEnemy(10f);
        if (nearest == null)
        {
            this.isShield = false;
            return;
        }

        this.isShield = true;
    }

    private Transform GetNearestEnemy(float distance)
    {
        Transform result = null;
        List<Transform> visibles = new List<Transform>();

        // Only colliders on layer 10 are checked; they are then filtered by the Enemy tag and a
        // Character component.
        int layerMask = 1 << 10;
        Collider[] colliders = Physics.OverlapSphere(transform.position, distance, layerMask);
        foreach (Collider collider in colliders)
        {
            if (collider.CompareTag("Enemy"))
            {
                Character pnj = collider.GetComponent<Character>();
                // A character with several colliders is added only once.
                if (pnj != null && !visibles.Contains(pnj.transform))
                {
                    visibles.Add(pnj.transform);
                }
            }
        }

        // Sorted by ascending distance from the pet, so index 0 is the nearest; for example,
        // enemies at 4 and 7 units return the one at 4. An empty list returns null.
        visibles.Sort(delegate (Transform p2, Transform p1) {
            return Vector3.Distance(p2.position, transform.position)
                .CompareTo(Vector3.Distance(p1.position, transform.position));
        });

        if (visibles.Count > 0)
        {
            result = visibles[0];
        }

        return result;
    }

    /// <summary>
    /// Counts the visible models; more than one makes SetPet rebuild the selection for the current
    /// pet.
    /// </summary>
    private void CheckEnables()
    {
        int activeCount = 0;
        foreach (GameObject o in this.pets)
        {
            if (o.activeInHierarchy)
            {
                activeCount++;
            }
        }

        if (activeCount > 1)
        {
            Debug.Log("Two pet skin active !!");
            this.SetPet(this.selectedPet);
        }
    }
}
