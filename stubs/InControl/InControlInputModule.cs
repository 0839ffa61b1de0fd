// Stand-in for InControl (InControl): the UI input module; it only holds the actions the scripts give it.
using UnityEngine;

namespace InControl
{
    public class InControlInputModule : MonoBehaviour
    {
        public PlayerAction SubmitAction;
        public PlayerAction CancelAction;
        public PlayerTwoAxisAction MoveAction;
    }
}
