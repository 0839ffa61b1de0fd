/*
 * Sets up the local player. It registers itself with GameController in Awake, gets and initializes
 * its state, input, target and skin components in Start, and then loads the saved data. The input
 * handler ticks once per frame, while the state manager and the camera tick in the physics step
 * with the fixed time step.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public GameObject myLight;
    float delta;

    [HideInInspector]
    public StateManager states;

    [HideInInspector]
    public PlayerCharacter plCharacter;

    [HideInInspector]
    public InputHandler inputHandler;

    CameraManager camManager;

    [HideInInspector]
    public TargetManager targetManager;

    [HideInInspector]
    public SkinPlayer skinManager;

    public bool canControl = true;

    public bool local = true;


    private void Awake() {
        if (local) {
            // Registers in Awake so that other scripts can reach the player through GameController
            // in their Start.
            GameController.Instance.player = this;
        }
        plCharacter = GetComponent<PlayerCharacter>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (local) {
            targetManager = GetComponent<TargetManager>();
            skinManager = GetComponent<SkinPlayer>();
            states = GetComponent<StateManager>();
            states.Init(this);
            inputHandler = GetComponent<InputHandler>();
            inputHandler.Init(this);
            camManager = GameController.Instance.cameraManager;
            camManager.Init(this);
        }
        
        // Runs for non-local players too.
        GameController.Instance.LoadData();
    }

    public void SetLight(bool on) {
        myLight.SetActive(on);
    }

    // Update is called once per frame
    void Update()
    {
        if (local) {
            // delta stays at 0 until the first FixedUpdate sets it.
            inputHandler.Tick(delta);
        }
    }

    private void FixedUpdate() {
        if (local) {
            delta = Time.fixedDeltaTime;
            states.Tick(delta);
            camManager.Tick(delta);
        }
    }
}
