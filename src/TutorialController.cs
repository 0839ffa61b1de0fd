/*
 * Runs the tutorial as a numbered state machine that alternates dialogues with gameplay goals,
 * toggling room doors, enemy groups and player permissions. DialogueEnded moves on from states 0,
 * 2, 4, 6 and 9; NextStep moves on from 1, 3, 5, 7 and 8, mostly by starting the next dialogue.
 * Update polls the enemy groups in states 3 and 7 and calls NextStep once they are gone. Calls
 * made in any other state do nothing.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public Dialogue startDialogue;
    public Dialogue attackDialogue;
    public Dialogue room1CleanDialogue;
    public Dialogue powerDialogue;
    public Dialogue finalDialogue;
    public SillyChaseDistanceAI[] enemiesGroupInitial;
    public StaticDistanceAI[] enemiesGroupPower;
    public GameObject[] enemiesGroupFinal;

    public GameObject Room0Door;
    public GameObject Room1Door;
    public GameObject Room2Door;
    public GameObject eyecoinPathRoom2;
    /// <summary>
    /// Current tutorial step, 0 to 10; each step is reached only through DialogueEnded or NextStep.
    /// </summary>
    int tutorialState = 0;

    int currNumberEnemies = 0;

    // Start is called before the first frame update
    void Start()
    {
        // The player is frozen until the opening dialogue ends; enemies for later rooms start
        // hidden and only Room2Door starts active.
        GameController.Instance.player.states.canActions = false;
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.hudManager.dialogManager.StartDialogue(startDialogue, gameObject);

        foreach (StaticDistanceAI enemy in enemiesGroupPower)
        {
            enemy.gameObject.SetActive(false);
        }

        foreach (GameObject enemy in enemiesGroupFinal)
        {
            enemy.SetActive(false);
        }

        Room0Door.SetActive(false);
        Room1Door.SetActive(false);
        Room2Door.SetActive(true);
        eyecoinPathRoom2.SetActive(false);

        GameController.Instance.player.plCharacter.isTutorial = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (tutorialState == 3)
        {
            currNumberEnemies = 0;

            foreach(SillyChaseDistanceAI enemy in enemiesGroupInitial)
            {
                // Destroyed Unity objects compare equal to null, so this counts the enemies still
                // alive.
                if(enemy != null)
                {
                    currNumberEnemies++;
                }
            }

            if(currNumberEnemies == 0)
            {
                // NextStep moves the state to 4 at once, so this fires a single time.
                NextStep();
            }
        } else if(tutorialState == 7)
        {
            currNumberEnemies = 0;

            foreach (StaticDistanceAI enemy in enemiesGroupPower)
            {
                if (enemy != null)
                {
                    currNumberEnemies++;
                }
            }

            if (currNumberEnemies == 0)
            {
                NextStep();
            }
        }
    }

    public void DialogueEnded()
    {
        if (tutorialState == 0)
        {
            GameController.Instance.player.states.canActions = false;
            GameController.Instance.player.states.canMove = true;

            tutorialState = 1;
        }
        else if (tutorialState == 2)
        {
            Room0Door.SetActive(true);
            Room1Door.SetActive(true);

            // Enemies in the first group get speed 2 only now, after the attack dialogue.
            foreach (SillyChaseDistanceAI enemy in enemiesGroupInitial)
            {
                enemy.speed = 2;
            }

            GameController.Instance.player.states.canActions = true;
            GameController.Instance.player.states.canMove = true;

            tutorialState = 3;
        }
        else if(tutorialState == 4)
        {
            Room0Door.SetActive(false);
            Room1Door.SetActive(false);
            eyecoinPathRoom2.SetActive(true);

            tutorialState = 5;
        } else if(tutorialState == 6)
        {
            foreach (StaticDistanceAI enemy in enemiesGroupPower)
            {
                enemy.gameObject.SetActive(true);
            }

            Room1Door.SetActive(true);
            Room2Door.SetActive(true);

            tutorialState = 7;
        } else if(tutorialState == 9)
        {
            Room2Door.SetActive(true);
            // isTutorial is set false in Start and true only here at the last step.
            GameController.Instance.player.plCharacter.isTutorial = true;
            tutorialState = 10;
            foreach (GameObject enemy in enemiesGroupFinal)
            {
                enemy.SetActive(true);
            }
        }
    }

    public void NextStep()
    {
        if (tutorialState == 1)
        {
            tutorialState = 2;

            GameController.Instance.hudManager.dialogManager.StartDialogue(attackDialogue, gameObject);
        } else if(tutorialState == 3)
        {
            tutorialState = 4;

            GameController.Instance.hudManager.dialogManager.StartDialogue(room1CleanDialogue, gameObject);
        } else if(tutorialState == 5)
        {
            tutorialState = 6;
            GameController.Instance.hudManager.dialogManager.StartDialogue(powerDialogue, gameObject);
        } else if(tutorialState == 7)
        {
            tutorialState = 8;
            Room1Door.SetActive(false);
            Room2Door.SetActive(false);
        } else if(tutorialState == 8)
        {
            tutorialState = 9;
            GameController.Instance.hudManager.dialogManager.StartDialogue(finalDialogue, gameObject);
        }
    }
}
