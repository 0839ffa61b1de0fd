/*
 * Keeps a touch button's sprite matched to what the action button will do. It shows a talk sprite
 * while the player has an interactible target, otherwise the current weapon's sprite, or an empty
 * one. Start caches the sibling touch control and the player character. Update re-evaluates every
 * frame and enables the control only in the in-game state.
 */
using UnityEngine;
using InControl;

public class ICWeaponModifier : MonoBehaviour
{
    public Sprite empty;
    public Sprite revolver;
    public Sprite shotgun;
    public Sprite uzi;
    public Sprite bazooka;
    public Sprite flamethrower;
    public Sprite talk;  
    
    TouchButtonControl target;
    int lastWeaponId;
    PlayerCharacter plCharacter;

    void Start()
    {
        target = GetComponent<TouchButtonControl>();
        plCharacter = GameController.Instance.player.plCharacter;

        // On non-handheld devices the button is given no target and its busy colour matches idle,
        // so a press shows no change.
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            target.target = TouchControl.ButtonTarget.None;
            target.button.BusyColor = target.button.IdleColor;
        }        
    }

    void Update()
    {
        // The talk check comes first, so an interactible target overrides any weapon sprite.
        if (GameController.Instance.player.targetManager.interactibleTarget != null)
        {
            target.button.IdleSprite = target.button.BusySprite = talk;
            // With the id reset to zero, the weapon sprite is reapplied as soon as the target is
            // gone, even if the weapon is unchanged.
            lastWeaponId = 0; // reload next weapon			
        }
        else if (plCharacter != null && plCharacter.currWeapon != null)
        {
            if (lastWeaponId != plCharacter.currWeapon.id)
            {
                lastWeaponId = plCharacter.currWeapon.id;

                // In this mapping, id 3 shows the bazooka sprite and id 4 the uzi sprite. Any id
                // above 5 keeps the previous sprite.
                if (lastWeaponId == 1)
                {
                    target.button.IdleSprite = target.button.BusySprite = revolver;
                }
                else if (lastWeaponId == 2)
                {
                    target.button.IdleSprite = target.button.BusySprite = shotgun;
                }
                else if (lastWeaponId == 3)
                {
                    target.button.IdleSprite = target.button.BusySprite = bazooka;
                }
                else if (lastWeaponId == 4)
                {
                    target.button.IdleSprite = target.button.BusySprite = uzi;
                }
                else if (lastWeaponId == 5)
                {
                    target.button.IdleSprite = target.button.BusySprite = flamethrower;
                }
            }
        }
        else
        {
            target.button.IdleSprite = target.button.BusySprite = empty;
            lastWeaponId = 0;
        }

        if (GameController.Instance.currentGameState != GameStateType.inGame)
        {
            target.enabled = false;
        }
        else
        {
            target.enabled = true;
        }

    }
}
