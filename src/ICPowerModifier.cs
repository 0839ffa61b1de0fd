/*
 * Keeps a touch button's sprite in step with the player character's current power, and turns the
 * button off outside gameplay. Start caches the sibling touch control and the player character.
 * Update then runs every frame: it swaps the idle and busy sprites only when the power id differs
 * from the last one seen, and it enables the control only in the in-game state.
 */
using UnityEngine;
using InControl;

public class ICPowerModifier : MonoBehaviour
{
    public Sprite empty;
    public Sprite healer;
    public Sprite bats;
    public Sprite rain;
    public Sprite blackFire;
    public Sprite dash;

    TouchButtonControl target;
    int lastPowerId;
    PlayerCharacter plCharacter;

    void Start()
    {
        target = GetComponent<TouchButtonControl>();
        plCharacter = GameController.Instance.player.plCharacter;

        // Off handheld devices the button is given no target, and setting the busy colour to the
        // idle colour means a press shows no tint.
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            target.target = TouchControl.ButtonTarget.None;
            target.button.BusyColor = target.button.IdleColor;
        }
    }

	void Update()
	{
        if (plCharacter != null && plCharacter.currPower != null)
        {
            // Sprites are reassigned only when the id changes. An id outside 1 to 5 updates
            // lastPowerId but keeps the previous sprite.
            if (lastPowerId != plCharacter.currPower.id)
            {
                lastPowerId = plCharacter.currPower.id;

                if (lastPowerId == 1)
                {
                    target.button.IdleSprite = target.button.BusySprite = healer;
                }
                else if (lastPowerId == 2)
                {
                    target.button.IdleSprite = target.button.BusySprite = bats;
                }
                else if (lastPowerId == 3)
                {
                    target.button.IdleSprite = target.button.BusySprite = rain;
                }
                else if (lastPowerId == 4)
                {
                    target.button.IdleSprite = target.button.BusySprite = blackFire;
                } 
                else if (lastPowerId == 5)
                {
                    target.button.IdleSprite = target.button.BusySprite = dash;
                } 
            }
        }
        else
        {
            target.button.IdleSprite = target.button.BusySprite = empty;
            // Resetting to zero forces the sprite to be set again when a power next appears, even
            // if it has the same id as before.
            lastPowerId = 0;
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
